using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Управление контроллерами повременной оплаты на столах
    /// </summary>
    public interface IPowerDevicesService
    {
        /// <summary>
        /// Запускает контроллер повременной оплаты на столе
        /// </summary>
        /// <param name="table">Стол для запуска службы</param>
        void StartTimePayServiceControllerOn(ITable table);

        /// <summary>
        /// Останавливает контроллер повременной оплаты на столе
        /// </summary>
        /// <param name="table">Стол для остановки службы</param>
        void StopTimePayServiceControllerOn(ITable table);
    }
}
