/*
 * Wraps a prepayment item under a formatted name; such an entry can be neither deleted nor edited.
 */
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.PaymentPage
{
    public sealed class PrepayInfo : BasePaymentInfoWithItem
    {
        public PrepayInfo([NotNull] IPaymentItem item, [NotNull] string formatString)
            : base(item, GetPaymentInfoName(item, formatString), false, false)
        {
        }
    }
}
