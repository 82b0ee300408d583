/*
 * Carries the time a terminal reports, as a long epoch value, together with the name of its time
 * zone, for a delivery time-zone check.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Данные для проверки доставки по таймзоне
    /// </summary>
    [DataClass("DeliveryTerminalTimeZoneCheckInfoDto")]
    public class DeliveryTerminalTimeZoneCheckInfoDto
    {
        protected DeliveryTerminalTimeZoneCheckInfoDto() {
        }
        
        /// <summary>
        /// Stores local directly, without the Local setter's null check.
        /// </summary>
        public DeliveryTerminalTimeZoneCheckInfoDto(long utc, string local) {
            this.utc = utc;
            this.local = local;
        }
        
        /// <summary>
        /// Omits utc, which stays 0, so a reader cannot tell an unsupplied time from that exact
        /// epoch value.
        /// </summary>
        public DeliveryTerminalTimeZoneCheckInfoDto(string local) {
            this.local = local;
        }
        
        /// <summary>
        /// время/дата на терминале (UTC в формате epoch)
        /// </summary>
        private long utc;
        
        public long Utc {
            get {
                return utc;
            }
            set {
                utc = value;
            }
        }
        
        /// <summary>
        /// Временная зона терминала (НЕ UTC смещение)
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private string local = "";
        
        /// <summary>
        /// Rejects null. The string is not parsed or validated as a time-zone name.
        /// </summary>
        public string Local {
            get {
                return local;
            }
            set {
                if (value == null) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                local = value;
            }
        }
    }
}
