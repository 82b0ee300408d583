/*
 * Groups seven settings: a version string, an optional time zone offset in minutes, a transport
 * service URL, two identifier strings, an optional installation GUID and an installation path. The
 * public constructor sets all seven at once, and each can be replaced through its setter. No value
 * is validated or normalized.
 */
using System;
using Brarovo.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;

namespace Brarovo.Data
{
    [DataClass("HandshakeSettings")]
    public class HandshakeSettings {

        private string rmsVersion;
        /// <summary>
        /// Nullable, so an absent offset is kept distinct from an offset of zero minutes.
        /// </summary>
        private long? timeZoneInMinutes;
        private string transportServiceUrl;
        private string crmId;
        private string hwId;
        /// <summary>
        /// Nullable GUID, so the absence of an identifier is kept distinct from any actual GUID.
        /// </summary>
        private System.Nullable<System.Guid> installationId;
        private string installationPath;

        /// <summary>
        /// Leaves every setting null, for subclasses or code with reflective access.
        /// </summary>
        protected HandshakeSettings() {
        }

        /// <summary>
        /// Arguments are stored in the order given with no checks; strings may be null or empty.
        /// </summary>
        public HandshakeSettings(string rmsVersion, long? timeZoneInMinutes, string transportServiceUrl, string crmId, string hwId, System.Nullable<System.Guid> installationId, string installationPath){
            this.rmsVersion = rmsVersion;
            this.timeZoneInMinutes = timeZoneInMinutes;
            this.transportServiceUrl = transportServiceUrl;
            this.crmId = crmId;
            this.hwId = hwId;
            this.installationId = installationId;
            this.installationPath = installationPath;
        }

        public string RmsVersion {
            get {
                return rmsVersion;
            }
            set {
                rmsVersion = value;
            }
        }
        public long? TimeZoneInMinutes {
            get {
                return timeZoneInMinutes;
            }
            set {
                timeZoneInMinutes = value;
            }
        }
        public string TransportServiceUrl {
            get {
                return transportServiceUrl;
            }
            set {
                transportServiceUrl = value;
            }
        }
        public string CrmId {
            get {
                return crmId;
            }
            set {
                crmId = value;
            }
        }
        public string HwId {
            get {
                return hwId;
            }
            set {
                hwId = value;
            }
        }
        public System.Nullable<System.Guid> InstallationId {
            get {
                return installationId;
            }
            set {
                installationId = value;
            }
        }
        public string InstallationPath {
            get {
                return installationPath;
            }
            set {
                installationPath = value;
            }
        }

    }
}
