/*
 * Carries a registration status and an error message as a mutable pair; values can be filled in
 * after construction through the parameterless constructor and the setters, and nothing checks
 * that either one is set.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("BackRegistrationResult")]
    public class BackRegistrationResult
    {
        private SlaveRegistrationStatus status;
        private string errorMsg;

        public BackRegistrationResult()
        {
        }

        public BackRegistrationResult(SlaveRegistrationStatus status, string errorMsg)
        {
            this.status = status;
            this.errorMsg = errorMsg;
        }

        public SlaveRegistrationStatus Status {
            get { return status; }
            set { status = value; }
        }

        public string ErrorMsg {
            get { return errorMsg; }
            set { errorMsg = value; }
        }
    }
}
