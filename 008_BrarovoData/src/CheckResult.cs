/*
 * Holds the outcome reported by one check: a severity, a message text and the identifier of the
 * checker that produced it. All three are mutable through setters and none is validated.
 * LicenseCheckResult extends it with an expiry count.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;

namespace Brarovo.Data
{
    [DataClass("CheckResult")]
    public class CheckResult {

        private Brarovo.Data.ProblemSeverity severity;
        private string message;
        private string checkerId;

        /// <summary>
        /// Protected, so only subclasses such as LicenseCheckResult, or code with reflective
        /// access, can create an instance with all three fields left at their defaults.
        /// </summary>
        protected CheckResult() {
        }

        public CheckResult(Brarovo.Data.ProblemSeverity severity, string message, string checkerId){
            this.severity = severity;
            this.message = message;
            this.checkerId = checkerId;
        }

        public Brarovo.Data.ProblemSeverity Severity {
            get {
                return severity;
            }
            set {
                severity = value;
            }
        }
        public string Message {
            get {
                return message;
            }
            set {
                message = value;
            }
        }
        public string CheckerId {
            get {
                return checkerId;
            }
            set {
                checkerId = value;
            }
        }
    }
}
