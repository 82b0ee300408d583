/*
 * Collects an order's prices, applicable discounts and taxes once, in the constructor, from the
 * shared service factory, and keeps them for later sum queries. The steps run in a fixed order:
 * prices first, then discounts, then taxes, because the tax calculation takes both earlier
 * results. GetSum and GetSumAfterDiscount pass the stored prices and discounts to the order
 * service instead of asking for them again.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Restaurant;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Services.BraratroCard51
{
    /// <summary>
    /// Конвертер заказа, общий для rms и braratroCard.
    /// </summary>
    internal sealed class BraratroCard51CommonOrderConverter
    {
        public BraratroCard51CommonOrderConverter(IBaseOrder order)
        {
            Order = order;
            OrderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order);

            // When the config flag for independent calculation is set, no discounts are taken
            // here, so the taxes and the after-discount sum are computed with an empty discount
            // set.
            AppliedDiscounts = ServiceFactory.Instance.Config.CalculateInternalAndBraratroCard51DiscountsIndependent
                                   ? new IAppliedDiscountItem[0]
                                   : ServiceFactory.Instance
                                                   .Discounts.ApplyOrGetFixedDiscounts(order, null)
                                                   // Округление не работает в braratro.Chain
                                                   .Where(x => !x.IsRoundDiscount())
                                                   .ToArray();

            OrderTaxes = ServiceFactory.Instance.PriceList.CalculateOrGetFixedTaxInfos(order, OrderPrices,
                                                                                       AppliedDiscounts);
        }

        public IBaseOrder Order { get; }

        public IReadOnlyCollection<IAppliedDiscountItem> AppliedDiscounts { get; }

        public IOrderPrices OrderPrices { get; }

        public IOrderTaxes OrderTaxes { get; }

        public decimal GetSum()
        {
            return ServiceFactory.Instance.Orders.GetFullSum(Order, OrderPrices);
        }

        public decimal GetSumAfterDiscount()
        {
            // Discounts whose type is IsBraratroCard51 are filtered out, so the result reflects
            // only the other stored discounts.
            return ServiceFactory.Instance.Orders.GetResultSumWithoutExcludedVat(Order, AppliedDiscounts.Where(d => !d.Discount.Type.IsBraratroCard51()), OrderPrices);
        }
    }
}
