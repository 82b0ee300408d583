using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Устройство обработки карт клиентов, определяемое в карте лицензии (агент).
    /// </summary>
    [RootEntity]
    [DataClass("CardProcessingDevice")]
    public class CardProcessingDevice : AgentDevice
    {
        /// <summary>
        /// Конструктор, вызывается при десериализации и клонировании.
        /// </summary>
        //NOTE!!! NEVER DELETE!!!
        protected CardProcessingDevice() { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public CardProcessingDevice(Guid id, LocalizableValue name, Guid? agentId, AgentDriver driver)
            : base(id, name, agentId, driver)
        { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public CardProcessingDevice(Guid id, LocalizableValue name)
            : base(id, name)
        { }
    }
}
