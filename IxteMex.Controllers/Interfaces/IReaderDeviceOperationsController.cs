using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер операций с устройствами считывания.
    /// </summary>
    public interface IReaderDeviceOperationsController
    {
        /// <summary>
        /// Добавляет устройство считывания.
        /// </summary>
        /// <param name="readerDeviceEditModel">Модель устройства считывания.</param>
        void AddReaderDevice(IReaderDeviceEditModel readerDeviceEditModel);

        /// <summary>
        /// Редактирует устройство считывания.
        /// </summary>
        /// <param name="readerDeviceEditModel">Модель устройства считывания.</param>
        void EditReaderDevice(IReaderDeviceEditModel readerDeviceEditModel);

        /// <summary>
        /// Удаляет устройство считывания.
        /// </summary>
        /// <param name="readerDeviceEditModel">Модель устройства считывания.</param>
        void RemoveReaderDevice(IReaderDeviceEditModel readerDeviceEditModel);
    }
}
