/*
 * Wraps an ordinary payment item: deletion follows the item's AllowDelete, editing is never
 * allowed, and the selected flag given at construction is reported through Selected.
 */
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.PaymentPage
{
    public sealed class PaymentInfo: BasePaymentInfoWithItem
    {
        private readonly bool selected;

        public PaymentInfo([NotNull] IPaymentItem item, [NotNull] string formatString, bool selected)
            : base(item, GetPaymentInfoName(item, formatString), item.AllowDelete, false)
        {
            this.selected = selected;
        }

        public override bool Selected
        {
            get { return selected; }
        }
    }
}
