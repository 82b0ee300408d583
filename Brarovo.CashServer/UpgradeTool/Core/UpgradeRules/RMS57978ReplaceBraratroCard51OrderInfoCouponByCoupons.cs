using System.Xml.Linq;

using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    /// <summary>
    /// Правило обновления интерфейса для изменения одиночного купона braratroCard на список купонов
    /// </summary>
    internal sealed class RMS57978ReplaceBraratroCard51OrderInfoCouponByCoupons : IEntityUpdateRule
    {
        #region Реализация IUpgradeRule

        /// <inheritdoc/>
        public int Number => 75;

        /// <inheritdoc/>
        public string[] SourceTypes { get; } = new[]
        {
            @"Brarovo.CashServer.Data.Orders.CommonOrder",
            @"Brarovo.CashServer.Data.Deliveries.DeliveryOrder",
        };

        /// <inheritdoc/>
        public string Apply(XElement xml, string sourceType)
        {
            // Orders without braratroCard51Info, or without a coupon in it, are left as they are,
            // so running the rule twice changes nothing after the first run.
            var braratroCard51Info = xml.Element(@"braratroCard51Info");
            var coupon = braratroCard51Info?.Element(@"coupon");

            if (coupon == null)
            {
                return sourceType;
            }

            var coupons = new XElement(@"coupons");
            // The old coupon's child elements move into a single list item, so one coupon becomes
            // a list of one.
            var couponCollectionItem = new XElement(@"i",
                new XAttribute(@"cls", @"Brarovo.CashServer.Data.Orders.Card51CouponInfo"),
                coupon.Elements());

            coupons.Add(couponCollectionItem);
            // The new list takes the old element's position, and the coupon element itself is gone
            // afterwards.
            coupon.ReplaceWith(coupons);
            return sourceType;
        }

        #endregion
    }
}
