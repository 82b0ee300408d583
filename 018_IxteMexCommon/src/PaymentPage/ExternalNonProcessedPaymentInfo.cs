/*
 * Wraps a payment item as an external entry: IsExternal is true, deletion follows the item's own
 * AllowDelete, and editing is never allowed.
 */
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.PaymentPage
{
    public sealed class ExternalNonProcessedPaymentInfo: BasePaymentInfoWithItem
    {
        public ExternalNonProcessedPaymentInfo([NotNull] IPaymentItem item, [NotNull] string formatString)
            : base(item, GetPaymentInfoName(item, formatString), item.AllowDelete, false)
        {
        }

        public override bool IsExternal
        {
            get { return true; }
        }
    }
}
