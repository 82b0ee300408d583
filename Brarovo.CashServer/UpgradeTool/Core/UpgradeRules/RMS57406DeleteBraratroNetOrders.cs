/*
 * Decides whether a CommonOrder or DeliveryOrder entity is dropped. It is dropped when any of four
 * places in its XML holds an item whose cls attribute names a BraratroNet class. Upgrader then
 * removes the entity and reports its id instead of upgrading it.
 */
using System.Linq;
using System.Xml.Linq;

using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    /// <summary>
    /// Правило обновления интерфейса для удаления заказов с периода тестирования braratro.Net
    /// </summary>
    internal sealed class RMS57406DeleteBraratroNetOrders : IEntityDeleteRule
    {
        // ReSharper disable once InconsistentNaming
        private const string BraratroNetDiscountItemCls = "Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts.BraratroNetDiscountItem, Brarovo.CashServer";

        #region Реализация IUpgradeRule

        /// <inheritdoc/>
        public int Number => 73;

        /// <inheritdoc/>
        public string[] SourceTypes => new[]
        {
            @"Brarovo.CashServer.Data.Orders.CommonOrder",
            @"Brarovo.CashServer.Data.Deliveries.DeliveryOrder",
        };

        /// <inheritdoc/>
        public bool ShouldDelete(XElement xml, string sourceType)
        {
            // The checks run in order and stop at the first match. An item without a cls attribute
            // yields null and never matches.
            var hasIiktoNetBonus = xml
                .GetList(@"bonusItems")
                .Any(x => x.Attribute(@"cls")?.Value == @"Brarovo.CashServer.PaymentSystem.braratroNet.BraratroNetBonus");

            if (hasIiktoNetBonus)
            {
                return true;
            }

            var hasBraratroNetPayment = xml
                .GetList(@"payments")
                .Any(x => x.Attribute(@"cls")?.Value == @"Brarovo.CashServer.PaymentSystem.braratroNet.BraratroNetPaymentItem");

            if (hasBraratroNetPayment)
            {
                return true;
            }

            // The discount checks look inside the discounts element. When that element is missing,
            // ?. yields null and ?? false turns the check into false instead of throwing. Fixed
            // applied discounts carry the class on their nested discount element, while plain
            // discount items carry it on the item itself.
            var hasBraratroNetFixedAppliedDiscount = xml
                .Element(@"discounts")
                ?.GetList(@"fixedAppliedDiscounts")
                .Any(x =>
                {
                    var discount = x.Element(@"discount");
                    var cls = discount?.Attribute(@"cls")?.Value;
                    return cls == BraratroNetDiscountItemCls;
                }) ?? false;

            return hasBraratroNetFixedAppliedDiscount || (
                   xml
                       .Element(@"discounts")
                       ?.GetList(@"items")
                       .Any(x => x.Attribute(@"cls")?.Value == BraratroNetDiscountItemCls) ??
                   false);
        }

        #endregion
    }
}
