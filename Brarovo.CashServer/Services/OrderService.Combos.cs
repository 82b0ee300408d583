using System;
using System.Linq;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class OrderService
    {
        /// <summary>
        /// An RMS combo costs what its items cost: the sum of the costs (with their included
        /// children) of the items filling its groups, taken from the given prices.
        /// </summary>
        public void UpdateRmsComboPriceFromItems(IOrderComboBuilder combo, IBaseOrderBuilder order, IOrderPrices prices)
        {
            if (combo == null)
                throw new ArgumentNullException(nameof(combo));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (prices == null)
                throw new ArgumentNullException(nameof(prices));

            combo.Price = combo.OrderRootItemsByGroups.Values
                .Select(itemId => order.Items.Single(item => item.Id == itemId))
                .SelectMany(item => item.WithIncludedChildren())
                .Sum(entry => prices[entry].Cost);
        }
    }
}
