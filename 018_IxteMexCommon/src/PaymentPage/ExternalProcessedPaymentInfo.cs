/*
 * Wraps a payment item as an external entry whose IsExternal is true; unlike the non-processed
 * kind, it can be neither deleted nor edited.
 */
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.PaymentPage
{
    public sealed class ExternalProcessedPaymentInfo :BasePaymentInfoWithItem
    {
        public ExternalProcessedPaymentInfo([NotNull] IPaymentItem item, [NotNull] string formatString)
            : base(item, GetPaymentInfoName(item, formatString), false, false)
        {
        }

        public override bool IsExternal
        {
            get { return true; }
        }
    }
}
