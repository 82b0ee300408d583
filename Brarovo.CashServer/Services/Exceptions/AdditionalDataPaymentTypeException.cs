/*
 * Specializes ExternalPaymentTypeConfigurationException; both constructors chain to the parent's
 * message constructor, so the parent's message checks apply here too.
 */
namespace Brarovo.CashServer.Services.Exceptions
{
    public sealed class AdditionalDataPaymentTypeException : ExternalPaymentTypeConfigurationException
    {
        public AdditionalDataPaymentTypeException(string message) : base(message) { }

        public AdditionalDataPaymentTypeException(string message, params object[] args) : this(string.Format(message, args)) { }
    }
}
