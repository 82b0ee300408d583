/*
 * Base for the entries that wrap one payment item: it keeps the item and takes Sum straight from
 * it, and seals that override so no subclass can report a different amount.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.PaymentPage
{
    public abstract class BasePaymentInfoWithItem: BasePaymentInfo
    {
        [NotNull]
        private readonly IPaymentItem item;

        protected BasePaymentInfoWithItem([NotNull] IPaymentItem item, [NotNull] string name, bool allowDelete, bool allowEdit)
            : base(name, allowDelete, allowEdit)
        {
            this.item = item;
        }

        [NotNull]
        public sealed override Decimal? Sum
        {
            get { return item.Sum; }
        }

        [NotNull]
        public IPaymentItem Item
        {
            get { return item; }
        }
    }
}
