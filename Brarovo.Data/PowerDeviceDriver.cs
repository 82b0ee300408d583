using Brarovo.Framework.Data;
using Brarovo.Data.Properties;

namespace Brarovo.Data
{
    /// <summary>
    /// Драйвер Агента для устройства электропитания
    /// </summary>
    [DataClass("PowerDeviceDriver")]
    public partial class PowerDeviceDriver : AgentDriver
    {
        /// <summary>
        /// Название драйвера устройства
        /// </summary>
        public string Name
        {
            // Name and Description come from localized resources and follow the current UI
            // culture. AgentModel is a fixed string that does not vary with culture.
            get
            {
                return Resources.PowerDeviceDriverName;
            }
        }

        /// <summary>
        /// Описание драйвера устройства
        /// </summary>
        public string Description
        {
            get
            {
                return Resources.PowerDeviceDriverDescription;
            }
        }

        /// <summary>
        /// Название модели драйвера устройства
        /// </summary>
        public string AgentModel
        {
            get
            {
                return "PowerDeviceDriver";
            }
        }

        /// <summary>
        /// Тип драйвера устройства
        /// </summary>
        public AgentDriverType DriverType
        {
            // This driver reports the Agent type, while TerminalDriver reports Front.
            get { return AgentDriverType.Agent; }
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
