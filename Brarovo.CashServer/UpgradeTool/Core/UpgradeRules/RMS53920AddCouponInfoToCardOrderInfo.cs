/*
 * Turns the plain coupon value under braratroCard51Info into a structure: number holds the old
 * value and applied is false. Orders without the card element or without a coupon are returned
 * untouched.
 */
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class RMS53920AddCouponInfoToCardOrderInfo : IEntityUpdateRule
    {
        private const string cardField = "braratroCard51Info";
        private const string couponField = "coupon";
        private const string numberField = "number";
        private const string appliedField = "applied";

        public int Number => 64;

        public string Apply(XElement xml, string sourceType)
        {
            var card = xml.Element(cardField);
            if (card != null)
            {
                var coupon = card.Element(couponField);
                if (coupon != null)
                {
                    var couponNumber = coupon.Value;
                    // The old coupon is removed and the new one becomes the card's first child, so
                    // the coupon moves to the front of the card.
                    coupon.Remove();
                    coupon = new XElement(couponField,
                        new XElement(numberField, couponNumber),
                        new XElement(appliedField, false));
                    card.AddFirst(coupon);
                }
            }

            return sourceType;
        }

        public string[] SourceTypes { get; } =
        {
            "Brarovo.CashServer.Data.Orders.CommonOrder",
            "Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
        };
    }
}
