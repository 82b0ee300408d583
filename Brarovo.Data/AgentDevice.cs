using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// Access mode
    ///  - ReadWrite for fields:
    ///    - Id
    ///    - Name
    ///    - AgentId
    ///    - Driver
    ///    - Settings
    ///
    /// Base class for all types of agent devices
    ///
    /// Warning! When adding subclasses do not forget to modify method RestFacade.addDevice()
    ///
    [DataClass("AgentDevice")]
    public abstract class AgentDevice : LocalizableNamePersistedEntity
    {
        /// <summary>
        /// Access mode
        ///  - ReadWrite for field Id
        ///  - ReadOnly for field agentId
        /// </summary>
        private Guid? agentId;

        /// <summary>
        /// Access mode
        ///  - ReadWrite for field Id
        ///  - ReadOnly for field driver
        /// </summary>
        private AgentDriver driver;

        /// <summary>
        /// Access mode
        ///  - ReadWrite for field Id
        ///  - ReadOnly for field settings
        /// </summary>
        private DeviceSettings settings;

        /// <summary>
        /// Protected, since the class is abstract; agentId, driver and settings stay null until
        /// set.
        /// </summary>
        protected AgentDevice()
        {
        }

        protected AgentDevice(Guid id,
                              LocalizableValue name,
                              Guid? agentId,
                              AgentDriver driver)
            : base(id, name)
        {
            // settings is not taken by any constructor and stays null until assigned through
            // Settings.
            this.agentId = agentId;
            this.driver = driver;
        }

        /// <summary>
        /// This constructor leaves agentId, driver and settings null, so a device built this way
        /// has no agent or driver.
        /// </summary>
        protected AgentDevice(Guid id,
                              LocalizableValue name)
            : base(id, name)
        {
        }

        public Guid? AgentId
        {
            get { return agentId; }
            set { agentId = value; }
        }

        public AgentDriver Driver
        {
            get { return driver; }
            set { driver = value; }
        }

        public DeviceSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }
    }
}
