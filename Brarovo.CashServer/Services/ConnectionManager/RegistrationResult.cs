/*
 * Immutable outcome of a registration: a success flag and an error message, both fixed at
 * construction. The constructor accepts any pairing of the two.
 */
namespace Brarovo.CashServer.Services.ConnectionManager
{
    public sealed class RegistrationResult
    {
        private readonly bool isSuccess;
        private readonly string errorMessage;

        public RegistrationResult(bool isSuccess, string errorMessage)
        {
            this.isSuccess = isSuccess;
            this.errorMessage = errorMessage;
        }

        public bool IsSuccess
        {
            get
            {
                return isSuccess;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
        }
    }
}
