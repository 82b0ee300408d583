/*
 * Carries seven settings as one data record: a RmsVersion string, a time zone offset stored as a
 * nullable long of minutes, a transport service URL, CrmId and HwId strings, an optional
 * installation Guid and an installation path. Each field can be null and is set either all at once
 * by the public constructor or one at a time through its property. Nothing validates or parses any
 * value.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClassAttribute("HandshakeSettings")]
    public class HandshakeSettings
    {
        private string rmsVersion;
        /// <summary>
        /// Nullable, so a missing offset is kept distinct from an offset of zero; a caller
        /// converting it with TimeSpan.FromMinutes has to handle null first.
        /// </summary>
        private long? timeZoneInMinutes;
        private string transportServiceUrl;
        private string crmId;
        private string hwId;
        private System.Guid? installationId;
        private string installationPath;

        /// <summary>
        /// Protected parameterless constructor; every field stays null.
        /// </summary>
        protected HandshakeSettings() { }

        /// <summary>
        /// Arguments are stored in field order; five of the parameters are strings, so swapped
        /// positional arguments compile without any error.
        /// </summary>
        public HandshakeSettings(string rmsVersion, long? timeZoneInMinutes, string transportServiceUrl, string crmId, string hwId, System.Guid? installationId, string installationPath) {
            this.rmsVersion = rmsVersion;
            this.timeZoneInMinutes = timeZoneInMinutes;
            this.transportServiceUrl = transportServiceUrl;
            this.crmId = crmId;
            this.hwId = hwId;
            this.installationId = installationId;
            this.installationPath = installationPath;
        }

        #region Properties

        public string RmsVersion {
            get {
                return rmsVersion;
            }
            set {
                rmsVersion = value;
            }
        } // RmsVersion

        public long? TimeZoneInMinutes
        {
            get { return timeZoneInMinutes; }
            set { timeZoneInMinutes = value; }
        } // TimeZoneInMinutes

        /// <summary>
        /// Stored as given; nothing here parses or checks the value as a URI.
        /// </summary>
        public string TransportServiceUrl {
            get {
                return transportServiceUrl;
            }
            set {
                transportServiceUrl = value;
            }
        } // TransportServiceUrl

        public string CrmId {
            get {
                return crmId;
            }
            set {
                crmId = value;
            }
        } // CrmId

        public string HwId {
            get {
                return hwId;
            }
            set {
                hwId = value;
            }
        } // HwId

        public System.Guid? InstallationId {
            get {
                return installationId;
            }
            set {
                installationId = value;
            }
        } // InstallationId

        public string InstallationPath {
            get {
                return installationPath;
            }
            set {
                installationPath = value;
            }
        } // InstallationPath

        #endregion

    } // HandshakeSettings
} // namespace Brarovo.Data
