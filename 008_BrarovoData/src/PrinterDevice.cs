using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Устройство Агента: Принтер
    /// </summary>
    [RootEntity]
    [DataClass("PrinterDevice")]
    public class PrinterDevice : AgentDevice, IPrinterDevice
    {
        /// <summary>
        /// Служебный конструктор. Не используйте
        /// </summary>
        protected PrinterDevice() {}

        /// <summary>
        /// Создает экземпляр устройства Агента
        /// </summary>
        /// <param name="id">Id устройства</param>
        /// <param name="name">Имя устройства</param>
        /// <param name="agentId">Id Агента-владельца</param>
        /// <param name="driver">Драйвер</param>
        public PrinterDevice(Guid id, LocalizableValue name, Guid? agentId, AgentDriver driver)
            : base(id, name, agentId, driver) { }

        /// <summary>
        /// Создает экземпляр устройства Агента
        /// </summary>
        /// <param name="id">Id устройства</param>
        /// <param name="name">Имя устройства</param>
        public PrinterDevice(Guid id, LocalizableValue name)
            : base(id, name)
        {
        }
    }
}
