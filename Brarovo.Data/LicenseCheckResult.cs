/*
 * Extends CheckResult with a nullable count of seconds named ExpireSeconds; severity, message and
 * checker id still go through the base constructor.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data
{
    [DataClassAttribute("LicenseCheckResult")]
    public class LicenseCheckResult : CheckResult
    {
        private int? expireSeconds;

        protected LicenseCheckResult() { } // constructor

        public LicenseCheckResult(ProblemSeverity severity, string message, string checkerId, int? expireSeconds) : base(severity, message, checkerId)
        {
            // Stored as given, so null stays distinct from zero and a negative count is not
            // rejected.
            this.expireSeconds = expireSeconds;
        } // constructor


        #region Properties

        public int? ExpireSeconds
        {
            get { return expireSeconds; }
            set { expireSeconds = value; }
        }

        #endregion
    } // class LicenseCheckResult
} // namespace Brarovo.Data
