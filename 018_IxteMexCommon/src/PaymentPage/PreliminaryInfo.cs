/*
 * Wraps a payment item that can be edited but not deleted, the only factory-created entry kind
 * that allows editing.
 */
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.PaymentPage
{
    public sealed class PreliminaryInfo : BasePaymentInfoWithItem
    {
        public PreliminaryInfo([NotNull] IPaymentItem item, [NotNull] string formatString)
            : base(item, GetPaymentInfoName(item, formatString), false, true)
        {
        }
    }
}
