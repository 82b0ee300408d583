/*
 * Carries the outcome of one binding check: success has no message and a failure carries its
 * reason, with the private constructor forcing creation through the two factories.
 */
namespace Brarovo.CashServer.Plugins.BindingValidation
{
    internal sealed class BindingValidationResult
    {
        public bool IsValid { get; }
        public string ErrorMessage { get; }

        private BindingValidationResult(bool isValid, string errorMessage)
        {
            IsValid = isValid;
            ErrorMessage = errorMessage;
        }

        public static BindingValidationResult Success() => new BindingValidationResult(true, null);
        public static BindingValidationResult Fail(string reason) => new BindingValidationResult(false, reason);
    }
}
