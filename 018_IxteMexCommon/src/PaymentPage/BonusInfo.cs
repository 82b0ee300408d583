/*
 * Wraps a bonus item as a payment page entry, taking its name and delete permission from the item;
 * editing is never allowed and Sum is always null.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.PaymentPage
{
    public sealed class BonusInfo:BasePaymentInfo
    {
        [NotNull]
        private readonly BaseBonusItem item;

        public BonusInfo([NotNull] BaseBonusItem item):base(item.Name, item.AllowDelete, false)
        {
            this.item = item;
        }

        [CanBeNull]
        public override Decimal? Sum
        {
            get { return null; }
        }

        [NotNull]
        public BaseBonusItem Item
        {
            get { return item; }
        }
    }
}
