using JetBrains.Annotations;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    [UsedImplicitly]
    public interface IClosedOrderPaymentHeaderInfoItemModel : IClosedOrderInfoItemModel
    {
        /// <summary>
        /// Был ли отпечатан чек на текущий момент.
        /// </summary>
        bool ReceiptWasPrinted { get; }

        /// <summary>
        /// Был ли отправлен чек на e-mail на текущий момент.
        /// </summary>
        bool ReceiptWasSentToEmail { get; }

        /// <summary>
        /// Whether the receipt was sent by SMS at the current moment.
        /// </summary>
        bool ReceiptWasSentBySms { get; }
    }
}
