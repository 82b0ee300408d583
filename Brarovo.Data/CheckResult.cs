/*
 * Records one check outcome: a ProblemSeverity, a message text and the id of the checker that
 * produced it, all settable and unchecked; LicenseCheckResult extends it with an expiry count.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClassAttribute("CheckResult")]
    public class CheckResult
    {
        private ProblemSeverity severity;
        private string message;
        private string checkerId;

        protected CheckResult() { } // constructor

        public CheckResult(ProblemSeverity severity, string message, string checkerId)
        {
            this.severity = severity;
            this.message = message;
            // Goes through the CheckerId setter rather than the field, which has the same effect
            // because that setter only stores the value.
            CheckerId = checkerId;
        } // constructor

        public ProblemSeverity Severity
        {
            get { return severity; }
            set { severity = value; }
        } // Severity

        public string Message
        {
            get { return message; }
            set { message = value; }
        } // Message

        public string CheckerId
        {
            get { return checkerId; }
            set { checkerId = value; }
        } // CheckerId
    } // class CheckResult
} // namespace Brarovo.Data
