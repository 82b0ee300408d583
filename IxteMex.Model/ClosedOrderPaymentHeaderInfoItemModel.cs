/*
 * Closed-order info item that carries three receipt flags, set once at construction, besides the
 * text forwarded to the base constructor.
 */
namespace IxteMex.Model
{
    internal sealed class ClosedOrderPaymentHeaderInfoItemModel : ClosedOrderInfoItemModel, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IClosedOrderPaymentHeaderInfoItemModel
    {
        public ClosedOrderPaymentHeaderInfoItemModel(string text, bool receiptWasPrinted, bool receiptWasSentToEmail, bool receiptWasSentBySms) : base(text)
        {
            ReceiptWasPrinted = receiptWasPrinted;
            ReceiptWasSentToEmail = receiptWasSentToEmail;
            ReceiptWasSentBySms = receiptWasSentBySms;
        }

        /// <summary>
        /// The three flags are independent, so any combination can be stored, including all false.
        /// </summary>
        public bool ReceiptWasPrinted { get; }
        public bool ReceiptWasSentToEmail { get; }
        public bool ReceiptWasSentBySms { get; }
    }
}
