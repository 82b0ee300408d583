/*
 * Declares a customer display device as a root agent device that can be linked to a terminal. The
 * full constructor passes id, name, agent id and driver to AgentDevice and stores the terminal;
 * the short one leaves the terminal null until the property is set.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [RootEntity]
    [DataClass("CustomerDisplayDevice")]
    public class CustomerDisplayDevice : AgentDevice
    {
        private Terminal terminal;

        protected CustomerDisplayDevice() { }


        public CustomerDisplayDevice(System.Guid id, LocalizableValue name, System.Guid? agentId, AgentDriver driver, Terminal terminal) : base(id, name, agentId, driver)
        {
            this.terminal = terminal;
        }

        public CustomerDisplayDevice(System.Guid id, LocalizableValue name) : base(id, name)
        {
        }

        public Terminal Terminal
        {
            get => terminal;
            set => terminal = value;
        }
    }
}
