/*
 * CheckResult that also carries an optional ExpireSeconds count; the first three constructor
 * arguments go straight to the base.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;
using System;

namespace Brarovo.Data
{
    [DataClass("LicenseCheckResult")]
    public class LicenseCheckResult : CheckResult {

        /// <summary>
        /// Null when no count is supplied, which is distinct from zero.
        /// </summary>
        private System.Nullable<int> expireSeconds;

        protected LicenseCheckResult() {
        }

        public LicenseCheckResult(Brarovo.Data.ProblemSeverity severity, string message, string checkerId, int? expireSeconds) : base(severity, message, checkerId) {
            this.expireSeconds = expireSeconds;
        }

        public int? ExpireSeconds {
            get {
                return expireSeconds;
            }
            set {
                expireSeconds = value;
            }
        }
    }
}
