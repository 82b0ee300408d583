/*
 * Snapshot of a reversal of a past order. It holds the ids and numbers of the past order and the
 * reversal order, the context objects, per-item figures built from return data, and one payment
 * summary. The item sequence is turned into a list at once.
 */
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.CashServer.Services.Data.Orders
{
    #region types

    public class StornedPastOrderInfo
    {
        #region public properties

        public OrderIdAndNum PastOrderInfo { get; }

        public OrderIdAndNum StornoOrderInfo { get; }

        public IOrderType OrderType { get; }

        public IUser Cashier { get; }

        public ICashRegister CashRegister { get; }

        public IRestaurantSection RestaurantSection { get; }

        public List<StornedPastOrderItemInfo> PastOrderItemInfos { get; }

        public StornedPastOrderPaymentInfo StornedPastOrderPayment { get; }

        #endregion

        #region public methods

        public StornedPastOrderInfo(OrderIdAndNum pastOrderInfo,
            OrderIdAndNum stornoOrderInfo,
            IOrderType orderType,
            IUser cashier,
            ICashRegister cashRegister,
            IRestaurantSection restaurantSection,
            IEnumerable<ReturnProductData> stornedPastOrderItems,
            IPaymentType paymentType,
            decimal paymentSum)
        {
            PastOrderInfo = pastOrderInfo;
            StornoOrderInfo = stornoOrderInfo;
            OrderType = orderType;
            Cashier = cashier;
            CashRegister = cashRegister;
            RestaurantSection = restaurantSection;
            // Each ReturnProductData becomes one item. Price is the dish's SalePrice,
            // SumWithDiscounts is the product's Sum, and SumWithoutDiscounts is SalePrice times
            // Amount. For example, SalePrice 150 and Amount 2 give 300 without discounts, whatever
            // Sum holds. The sequence and each Dish must be non-null.
            PastOrderItemInfos = new List<StornedPastOrderItemInfo>(
                stornedPastOrderItems.Select(
                    (product) =>
                        new StornedPastOrderItemInfo(product.Dish,
                            product.IsMainDish,
                            product.Amount,
                            product.Dish.SalePrice,
                            product.Sum,
                            product.Dish.SalePrice*product.Amount,
                            product.Size)));
            // paymentType must be non-null, because its TransactionType sets the prepay and
            // donation flags.
            StornedPastOrderPayment = new StornedPastOrderPaymentInfo(paymentType, paymentType.TransactionType, paymentSum);
        }


        #endregion
    }
    #endregion
}
