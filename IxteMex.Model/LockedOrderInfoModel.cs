/*
 * Builds a read-only display snapshot of an order for the locked-order view. The constructor does
 * all the work once: it pulls fixed prices, item rows, sums, discount split, VAT, prepay, payment
 * lines and change from the order and the service factory, and stores them in get-only properties.
 * Item rows come from ClosedOrderInfoModel.OrderItemsData and are mapped one by one into Locked*
 * item models by their concrete interface type. Id and OpenTime are the only values read live from
 * BaseOrder; Number and ClientCardBinding throw NotSupportedException, and the delivery and
 * fast-food flags are constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;

namespace IxteMex.Model
{
    public sealed class LockedOrderInfoModel : ILockedOrderInfoModel
    {
        /// <summary>
        /// A null baseOrder throws at once; displayGuests only chooses which of the two prepared
        /// item lists is converted.
        /// </summary>
        public LockedOrderInfoModel(IBaseOrderEntity baseOrder, bool displayGuests)
        {
            if (baseOrder == null)
                throw new ArgumentNullException(nameof(baseOrder));

            BaseOrder = baseOrder;

            // Only the CLOSED status sets the flag; every other status leaves it at its default of
            // false.
            if (baseOrder.Status == OrderStatus.CLOSED)
            {
                IsClosedOrder = true;
            }
            // A missing waiter yields an empty string rather than null, so the view never gets a
            // null name.
            WaiterName = baseOrder.Waiter != null
                             ? baseOrder.Waiter.Name
                             : string.Empty;

            // The fixed price infos are computed once and passed to the item data, the full sum
            // and the discount rows, so all three are based on the same prices.
            var fixedPriceInfos = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(baseOrder);
            var orderItems = ClosedOrderInfoModel.OrderItemsData.Create(baseOrder, fixedPriceInfos);

            // Both branches convert through ConvertToLockedOrderItemModel; only the guests list
            // can contain guest rows, which become LockedOrderItemGuestModel.
            Items = displayGuests
                ? orderItems.ItemsWithGuests.Select(ConvertToLockedOrderItemModel).ToList()
                : orderItems.ItemsWithoutGuests.Select(ConvertToLockedOrderItemModel).ToList();
            ProductListStringView = orderItems.ProductListStringView;

            Sum = ServiceFactory.Instance.Orders.GetFullSum(baseOrder, fixedPriceInfos);

            // A negative percent is treated as a surcharge and a positive one as a discount, and
            // each property holds a non-negative value: for a result of -5, IsAverageIncrease is
            // true, DiscountItemPercent is 0 and IncreaseItemPercent is 5; for 10,
            // DiscountItemPercent is 10 and IncreaseItemPercent is 0.
            var orderDiscountPercent = DiscountHelper.CalculateDiscountPercent(
                Sum, baseOrder.Discounts.FixedAppliedDiscounts.GetDiscountSum(), true);
            IsAverageIncrease = orderDiscountPercent < 0m;
            DiscountItemPercent = orderDiscountPercent > 0m ? orderDiscountPercent : 0m;
            IncreaseItemPercent = orderDiscountPercent < 0m ? -orderDiscountPercent : 0m;

            TotalSum = ServiceFactory.Instance.Orders.GetResultSum(baseOrder);
            // VAT is the gap between the result sum and the same sum without excluded VAT, e.g.
            // 1100 minus 1000 gives 100.
            TotalVatSum = TotalSum - ServiceFactory.Instance.Orders.GetResultSumWithoutExcludedVat(baseOrder);

            PrepaySum = baseOrder.GetPrepaySum();
            IsVatIncluded = baseOrder.IsTaxIncluded(OrderTaxTypeIncluded.Vat);

            // Relies on TotalSum, TotalVatSum, Sum and both percents set above, so it must stay
            // after them.
            DiscountItems = ClosedOrderInfoModel.GetDiscountItemsStringView(baseOrder, TotalSum, TotalVatSum, Sum,
                                                                            DiscountItemPercent, IncreaseItemPercent, fixedPriceInfos);

            var paymentInfo = ClosedOrderInfoModel.GetPaymentInformation(baseOrder);
            PaymentItems = paymentInfo.PaymentItems;

            // The latest print time among the order's items.
            LastPrintTime = baseOrder.Items.Max(i => i.PrintTime);

            // Payments plus prepay minus the total; an underpayment is clamped to zero. Paid 500
            // plus prepay 100 against 550 gives change 50; against 700 the difference is -100 and
            // change becomes 0.
            var paySum = baseOrder.GetPaymentItems().Sum(i => i.Sum) + PrepaySum;
            var sumDiff = paySum - TotalSum;
            change = sumDiff;
            if (sumDiff < 0m)
            {
                change = 0m;
            }
            OrderType = baseOrder.OrderType;
            InitialGuestCount = baseOrder.InitialGuestsAmount;
        }

        public Guid Id
        {
            get { return BaseOrder.Id; }
        }

        public int Number
        {
            // Not available on this model; any read throws.
            get { throw new NotSupportedException(); }
        }

        public bool IsDeliveryOrder
        {
            // Constant regardless of the order's actual type.
            get { return true; }
        }

        public bool IsFastFoodOrder
        {
            get { return false; }
        }

        public decimal Sum { get; }

        public IClientCardBindingModel ClientCardBinding
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public string WaiterName { get; }
        public DateTime OpenTime => BaseOrder.OpenTime;
        public ICollection<ILockedOrderItemModel> Items { get; }
        public decimal DiscountItemPercent { get; }
        public decimal IncreaseItemPercent { get; }
        public decimal TotalSum { get; }
        public decimal PrepaySum { get; }

        public decimal Change => change;

        public ICollection<string> PaymentItems { get; }
        public ICollection<Pair<string, string>> DiscountItems { get; }

        public IBaseOrderEntity BaseOrder { get; }

        public decimal TotalVatSum { get; }
        public bool IsAverageIncrease { get; }

        public bool IsVatIncluded { get; }

        public IOrderType OrderType { get; }

        public bool IsClosedOrder { get; }

        public string ProductListStringView { get; }

        public DateTime? LastPrintTime { get; }

        public int InitialGuestCount { get; }

        /// <summary>
        /// Holds the clamped change computed in the constructor; Change only returns it.
        /// </summary>
        private readonly decimal change;

        /// <summary>
        /// Checks run in order and the first match wins; compound items must be tested before root
        /// items because they can also be treated as root models (GetNameWithProductSize accepts
        /// them), and a root match would drop IsSplitted. Any type not listed throws
        /// ArgumentOutOfRangeException naming the runtime type.
        /// </summary>
        private static ILockedOrderItemModel ConvertToLockedOrderItemModel(IClosedOrderItemModel itemModel)
        {
            if (itemModel == null)
                throw new ArgumentNullException(nameof(itemModel));

            if (itemModel is IClosedOrderItemGuestModel)
                return new LockedOrderItemGuestModel(itemModel.Name);

            if (itemModel is IClosedOrderItemModifierModel)
            {
                var modifierItemModel = (IClosedOrderItemModifierModel)itemModel;
                return
                    new LockedOrderItemModifierModel(modifierItemModel.Name, modifierItemModel.Amount,
                                                     modifierItemModel.Sum, modifierItemModel.AmountString,
                                                     modifierItemModel.Deleted);
            }

            if (itemModel is IClosedOrderItemCompoundModel)
            {
                var compoundItemModel = (IClosedOrderItemCompoundModel)itemModel;
                return
                    new LockedOrderItemCompoundModel(GetNameWithProductSize(compoundItemModel),
                                                     compoundItemModel.IntegerAmountPart,
                                                     compoundItemModel.FractionalAmountPart,
                                                     compoundItemModel.Amount, compoundItemModel.Sum,
                                                     compoundItemModel.Deleted, compoundItemModel.IsSplitted);
            }

            if (itemModel is IClosedOrderItemRootModel)
            {
                var rootItemModel = (IClosedOrderItemRootModel)itemModel;
                return
                    new LockedOrderItemRootModel(GetNameWithProductSize(rootItemModel),
                                                 rootItemModel.IntegerAmountPart,
                                                 rootItemModel.FractionalAmountPart,
                                                 rootItemModel.Amount, rootItemModel.Sum,
                                                 rootItemModel.Deleted);
            }

            if (itemModel is IClosedOrderItemComponentModel)
            {
                var componentItemModel = (IClosedOrderItemComponentModel)itemModel;
                return
                    new LockedOrderItemComponentModel(componentItemModel.Name,
                                                      componentItemModel.Amount, componentItemModel.Sum,
                                                      componentItemModel.Deleted, componentItemModel.IsPrimary);
            }

            if (itemModel is IClosedOrderProductCommentItemModel)
            {
                var componentItemModel = (IClosedOrderProductCommentItemModel)itemModel;
                return new LockedOrderProductCommentItemModel(componentItemModel.Name, componentItemModel.Deleted);
            }

            throw new ArgumentOutOfRangeException(nameof(itemModel),
                                                  $"Unknown type of closedItemModel( {itemModel.GetType()} )");
        }

        /// <summary>
        /// With a product size the name is built from the localized ProductNameWithSizeFormat using
        /// name and size name; without one the plain name is returned.
        /// </summary>
        private static string GetNameWithProductSize(IClosedOrderItemRootModel itemModel)
        {
            if (itemModel == null)
                throw new ArgumentNullException(nameof(itemModel));

            if (itemModel.ProductSize != null)
                return string.Format(BrdLocalResources.ProductNameWithSizeFormat, itemModel.Name,
                                     itemModel.ProductSize.Name);
            return itemModel.Name;
        }
    }
}
