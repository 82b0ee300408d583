/*
 * Holds a RemoteServerSettings value and a registration flag as a mutable pair. The parameterless
 * constructor leaves the settings null and the flag false, and the setters change either one
 * without checks.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("RemoteServerStatus")]
    public class RemoteServerStatus
    {
        private RemoteServerSettings remoteServerSettings;
        private bool isRegistered;
        public RemoteServerStatus()
        {
        }

        public RemoteServerStatus(RemoteServerSettings remoteServerSettings, bool isRegistered)
        {
            this.remoteServerSettings = remoteServerSettings;
            this.isRegistered = isRegistered;
        }

        public RemoteServerSettings RemoteServerSettings
        {
            get { return remoteServerSettings; }
            set { remoteServerSettings = value; }
        }

        public bool IsRegistered
        {
            get { return isRegistered; }
            set { isRegistered = value; }
        }
    }
}
