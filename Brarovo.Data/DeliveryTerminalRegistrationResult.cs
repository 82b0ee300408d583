/*
 * Carries the reply sent to a terminal after registration: the id assigned to it, if any, and a
 * text result of the time-zone check. Both values are settable and unchecked.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Данные для формирования ответа терминалу о результате регистрации
    /// </summary>
    [DataClass("DeliveryTerminalRegistrationResult")]
    public class DeliveryTerminalRegistrationResult
    {
        /// <summary>
        /// Leaves both values null.
        /// </summary>
        protected DeliveryTerminalRegistrationResult() {
        }
        
        /// <summary>
        /// Both arguments are stored as given; a null deliveryTerminalId leaves the result without
        /// a terminal id.
        /// </summary>
        public DeliveryTerminalRegistrationResult(System.Guid? deliveryTerminalId, string timeZoneCheckResult) {
            this.deliveryTerminalId = deliveryTerminalId;
            this.timeZoneCheckResult = timeZoneCheckResult;
        }
        
        /// <summary>
        /// Идентификатор зарегистрированного терминала
        /// </summary>
        private System.Guid? deliveryTerminalId;
        
        public System.Guid? DeliveryTerminalId {
            get {
                return deliveryTerminalId;
            }
            set {
                deliveryTerminalId = value;
            }
        }
        
        /// <summary>
        /// Результат информация о результате проверки timezone
        /// </summary>
        private string timeZoneCheckResult;
        
        public string TimeZoneCheckResult {
            get {
                return timeZoneCheckResult;
            }
            set {
                timeZoneCheckResult = value;
            }
        }
    }
}
