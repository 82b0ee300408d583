/*
 * Describes one payment choice: a display name and the payment types it stands for. The
 * single-type constructor takes its name from that type. The caption constructor accepts any
 * number of types, and passing none gives an empty array. ToString returns the name.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment
{
    public sealed class PaymentSelectionInfo
    {
        public IPaymentType[] PaymentTypes { get; }
        public string Name { get; }

        private PaymentSelectionInfo(string caption)
        {
            Name = caption;
        }

        public PaymentSelectionInfo(IPaymentType paymentType)
            : this(paymentType.Name)
        {
            PaymentTypes = new[] {paymentType};
        }

        public PaymentSelectionInfo(string caption, params IPaymentType[] paymentTypes)
            : this(caption)
        {
            PaymentTypes = paymentTypes;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
