using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Драйвер Терминала
    /// </summary>
    [DataClass("TerminalDriver")]
    public class TerminalDriver : AgentDriver
    {
        /// <summary>
        /// Terminal driver name
        /// </summary>
        public string Name
        {
            // Name and Description are always empty for this driver, whereas PowerDeviceDriver
            // reads them from resources.
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Описание драйвера устройства
        /// </summary>
        public string Description
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Название модели драйвера устройства
        /// </summary>
        public string AgentModel
        {
            get
            {
                return "TerminalDriver";
            }
        }

        /// <summary>
        /// Тип драйвера устройства
        /// </summary>
        public AgentDriverType DriverType
        {
            get
            {
                // Front sets this driver apart from device drivers such as PowerDeviceDriver,
                // which report Agent.
                return AgentDriverType.Front;
            }
        }

        /// <summary>
        /// Признак устаревшего драйвера
        /// </summary>
        public bool IsObsolete
        {
            get { return false; }
        }

    }
}
