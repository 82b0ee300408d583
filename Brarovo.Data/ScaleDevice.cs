using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Exceptions;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    /// <summary>
    /// Устройство - весы
    /// </summary>
    [RootEntity]
    [DataClass("ScaleDevice")]
    public class ScaleDevice : AgentDevice
    {
        /// <summary>
        /// Null when the device was built with the short constructor, or until it is assigned.
        /// </summary>
        private Terminal terminal;


        // Для внутреннего использования
        protected ScaleDevice() { }

        /// <summary>
        /// Данный конструктор предназначен для внутреннего использования.
        /// </summary>
        public ScaleDevice(Guid id, LocalizableValue name, Guid? agentId, AgentDriver driver, Terminal terminal)
            : base(id, name, agentId, driver)
        {
            // Only this constructor sets agent, driver and terminal; the short one leaves them to
            // the base defaults or null.
            this.terminal = terminal;
        }

        /// <summary>
        /// Данный конструктор предназначен для использования программистом.
        /// </summary>
        public ScaleDevice(Guid id, LocalizableValue name)
            : base(id, name)
        {
        }

        /// <summary>
        /// Терминал, к которому подключено устройство
        /// </summary>
        public Terminal Terminal
        {
            get
            {
                return terminal;
            }
            set
            {
                terminal = value;
            }
        }
    }
}
