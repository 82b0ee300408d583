/*
 * Estimates, for each cooking place type, how many minutes of kitchen work remain once an order's
 * items are added. Order items and their separately cooked modifiers are filtered by
 * IsValidForPredictionItem and wrapped as CommonForPredictionItem. Each wrapper fixes an entry's
 * cooking place, per-unit required time, rounded amount and print time, and records whether it
 * still counts as in progress. CalculateItemsRemainingCookingTime then starts each cooking place's
 * clock at the earliest in-progress print time, or at now. It adds the counted entries' times and
 * reports the minutes left after now. Selecting other open orders from the front entity store also
 * lives here.
 */
namespace Brarovo.CashServer.Services
{
    using System;
	using System.Collections.Generic;
	using System.Linq;

	using Data;
	using Data.Deliveries;
	using Data.Orders;
	using Extensions;
	using Helpers;

	using Brarovo.Data;

	using Framework.Data;
	using Framework.Common;

    internal sealed partial class KitchenWorkloadPredictionService : ServiceBase, IKitchenWorkloadPredictionService
    {
        #region Constants

        /// <summary> Кол-во времен приготовления отложенных блюд. </summary>
        private const int DishCookingOverdueTimes = 5;

        #endregion

        #region Fields

        /// <summary>
        /// Source of the front-side order entities scanned by GetAllValidForPredictionOrders.
        /// </summary>
        private readonly IEntitiesManager entitiesManager;
        private readonly IUserService userService;
        /// <summary>
        /// Handed to every CommonForPredictionItem, which asks it whether cooking is at peak when
        /// an item carries no stored required time.
        /// </summary>
        private readonly ICookingTimeService cookingTimeService;
        /// <summary>
        /// Supplies an order's included items; GetAllValidForPredictionItems asks it twice per
        /// order, once for product items and once for compound items.
        /// </summary>
        private readonly IOrderService orderService;

        #endregion
        #region Constructor

        public KitchenWorkloadPredictionService(IEntitiesManager entitiesManager,
                                                IUserService userService,
                                                ICookingTimeService cookingTimeService,
                                                IOrderService orderService,
                                                IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            this.entitiesManager = entitiesManager;
            this.userService = userService;
            this.cookingTimeService = cookingTimeService;
            this.orderService = orderService;
        }

        #endregion

        #region Interface implementations

        #region IKitchenWorkloadPredictionService

        /// <summary>
        /// Items of the new order count even before they are printed, because isNewOrder lets
        /// unprinted items through. Returns whole minutes only for cooking places that have at
        /// least one entry, so an order with no valid items gives an empty dictionary.
        /// </summary>
        public Dictionary<ICookingPlaceType, int> CalculateRemainingCookingTimeForNewOrder(IBaseOrder baseOrder)
        {
            if (baseOrder == null)
            {
                throw new ArgumentNullException(nameof(baseOrder));
            }
            return CalculateItemsRemainingCookingTime(GetAllValidForPredictionItems(baseOrder, isNewOrder: true).ToList());
        }

        #endregion

        #endregion

        #region Implementation

        #region Common

        /// <summary>
        /// Picks orders with status NEW or BILL that have a waiter or are delivery orders, skipping
        /// the one whose id equals excludedOrderId. With a null id nothing is skipped, because a
        /// Guid compared with a null Guid? is never equal. ToList makes the entity query run once.
        /// </summary>
        private IEnumerable<IBaseOrder> GetAllValidForPredictionOrders(Guid? excludedOrderId)
        {
            return entitiesManager.FrontEntities.GetAll<IBaseOrderEntity>()
                                  .Where(order => order.Id != excludedOrderId && order.Status.In(OrderStatus.NEW, OrderStatus.BILL))
                                  .Where(order => order.Waiter != null || order is IDeliveryOrder).ToList();
        }

		private IEnumerable<CommonForPredictionItem> GetAllValidForPredictionItems(IEnumerable<IBaseOrder> orders)
		{
			if (orders == null)
			{
				throw new ArgumentNullException(nameof(orders));
			}
			// Uses the default isNewOrder of false, so from these orders only printed, unfinished
			// items count.
			return orders.SelectMany(o => GetAllValidForPredictionItems(o));
		}

		private IEnumerable<CommonForPredictionItem> GetAllValidForPredictionItems(IBaseOrder order, bool isNewOrder = false)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			// Product items failing IsValidForPredictionItem are dropped together with all their
			// modifiers, because modifiers are gathered only from the kept list. The modifiers
			// themselves are not passed through that check.
			var productOrderItems = orderService.GetIncludedItems(order).OfType<IProductOrderItem>()
											.Where(i => IsValidForPredictionItem(i, isNewOrder)).ToList();
			var predictionItemsFromProductItems = productOrderItems.Select(p => new CommonForPredictionItem(p, cookingTimeService));
			// Each modifier entry takes its print time from its parent item; see the modifier
			// constructor.
			var predictionItemsFromModifiersFromProductItems = productOrderItems
				.SelectMany(p => GetAllValidModifiersFromItem(p).Select(m => new CommonForPredictionItem(m, p, cookingTimeService)));

			// Compound items go through the same filter, which rejects one if either component is
			// a service or a petrol product.
			var compoundOrderItems = orderService.GetIncludedItems(order).OfType<ICompoundOrderItem>()
													.Where(i => IsValidForPredictionItem(i, isNewOrder)).ToList();
			var predictionItemsFromCompoundItems = compoundOrderItems.Select(p => new CommonForPredictionItem(p, cookingTimeService));
			var predictionItemsFromModifiersFromCompoundItems = compoundOrderItems.SelectMany(p =>
				GetAllValidModifiersFromItem(p).Select(m => new CommonForPredictionItem(m, p, cookingTimeService)));

			// ToList runs the deferred Select chains once. Each CommonForPredictionItem therefore
			// gets its cooking time and validity computed a single time, not on every enumeration.
			return predictionItemsFromProductItems.Concat(predictionItemsFromModifiersFromProductItems)
											.Concat(predictionItemsFromCompoundItems)
											.Concat(predictionItemsFromModifiersFromCompoundItems)
											.ToList();
		}

        private static IEnumerable<IChoiceBindingEntry> GetAllValidModifiersFromItem(IProductOrderItem item)
        {
            // Keeps only modifiers that are not deleted and whose GetCookWithMainDish is false;
            // each kept one becomes its own prediction entry.
            return item.ChoiceBindingEntries.Where(e => !e.IsDeleted() && !e.GetCookWithMainDish());
        }

        private static IEnumerable<IChoiceBindingEntry> GetAllValidModifiersFromItem(ICompoundOrderItem compoundItem)
        {
            // Gathers the common modifiers, the primary component's modifiers and, when present,
            // the secondary component's. It then applies the same deleted and cook-with-main-dish
            // filter as the product overload.
            IEnumerable<IChoiceBindingEntry> modifiers = compoundItem.CommonModifiers.Concat(compoundItem.PrimaryComponent.Modifiers);

            if (compoundItem.SecondaryComponent != null)
            {
                modifiers = modifiers.Concat(compoundItem.SecondaryComponent.Modifiers);
            }

            return modifiers.Where(e => !e.IsDeleted() && !e.GetCookWithMainDish());
        }
        private static bool IsValidForPredictionItem(ICookingOrderItem item, bool isNewOrder = false)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            // Unprinted items are rejected unless isNewOrder is true.
            if (item.PrintTime == null && !isNewOrder)
            {
                return false;
            }

            // An item that already has a cooking finish time adds no load.
            if (item.CookingFinishTime != null)
            {
				return false;
            }

            var productOrderItem = item as IProductOrderItem;
            if (productOrderItem != null)
            {
                return !productOrderItem.Dish.IsService && productOrderItem.Dish.Type != ProductType.PETROL;
            }

            // Any item that is not a product item is treated as a compound item; the direct cast
            // throws InvalidCastException for other ICookingOrderItem types.
            var compoundItem = (ICompoundOrderItem)item;
            if (compoundItem.PrimaryComponent.Dish.Type == ProductType.PETROL ||
                compoundItem.SecondaryComponent != null && compoundItem.SecondaryComponent.Dish.Type == ProductType.PETROL)
            {
                return false;
            }
            
            return !compoundItem.PrimaryComponent.Dish.IsService
                && (compoundItem.SecondaryComponent == null || !compoundItem.SecondaryComponent.Dish.IsService);
        }

        #endregion

        #region Prediction services

        #region CommonForPredictionItem

        #region Class

        private sealed class CommonForPredictionItem
        {            
            #region Fields
            
            private readonly ICookingTimeService cookingTimeService;

            #endregion

            #region Ctors

            #region Local

			public CommonForPredictionItem(ICookingTimeService cookingTimeService)
			{
				this.cookingTimeService = cookingTimeService;
			}

			#endregion

			#region public

			public CommonForPredictionItem(IProductOrderItem item, ICookingTimeService cookingTimeService)
                : this(item.CookingPlaceType, item.PrintTime, cookingTimeService)
            {
                if (item == null)
                {
                    throw new ArgumentNullException(nameof(item));
                }
                // A required time stored on the item wins; otherwise it is derived from the dish,
                // the cooking place and the current peak flag.
                CookingRequiredTime = item.CookingRequiredTime ?? CalculateCookingRequiredTime(item.Dish, item.CookingPlaceType);
                // Dishes sold by balance count as one unit; otherwise a fractional amount rounds
                // up, so 2.5 becomes 3 and 0.2 becomes 1.
                Amount = item.Dish.UseBalanceForSell ? 1 : (int)Math.Ceiling(item.Amount);
                // Must run after CookingRequiredTime and PrintTime are set, because the validity
                // window is computed from both.
                IsValidForPrediction = CalculateIsValidForPrediction();
            }

            public CommonForPredictionItem(ICompoundOrderItem item, ICookingTimeService cookingTimeService)
                : this(item.CookingPlaceType, item.PrintTime, cookingTimeService)
            {
                if (item == null)
                {
                    throw new ArgumentNullException(nameof(item));
                }
                // Without a stored time, a two-component item takes the longer component time,
                // e.g. 8 and 12 minutes give 12. Both times are computed for the item's cooking
                // place, which the chained constructor has already assigned to CookingPlaceType.
                CookingRequiredTime = item.CookingRequiredTime ??
                                      (item.SecondaryComponent != null ?
                                            TimeSpanUtils.Max(CalculateCookingRequiredTime(item.PrimaryComponent.Dish, item.CookingPlaceType), CalculateCookingRequiredTime(item.SecondaryComponent.Dish, CookingPlaceType))
                                            : CalculateCookingRequiredTime(item.PrimaryComponent.Dish, item.CookingPlaceType));
                // Amount follows the primary component's UseBalanceForSell flag and the item's
                // GetAmount, rounded up.
                Amount = item.PrimaryComponent.Dish.UseBalanceForSell ? 1 : (int)Math.Ceiling(item.GetAmount());
                IsValidForPrediction = CalculateIsValidForPrediction();
            }

            /// <summary>
            /// Shared setup for order-item entries: rejects a null cooking place type and records
            /// the item's own print time.
            /// </summary>
            private CommonForPredictionItem(ICookingPlaceType cookingPlaceType, DateTime? printTime, ICookingTimeService cookingTimeService)
                : this(cookingTimeService)
            {
                if (cookingPlaceType == null)
                {
                    throw new ArgumentNullException(nameof(cookingPlaceType));
                }
                CookingPlaceType = cookingPlaceType;
                PrintTime = printTime;
            }

            public CommonForPredictionItem(IChoiceBindingEntry modifier, ICookingOrderItem parent, ICookingTimeService cookingTimeService)
                : this(cookingTimeService)
            {
                if (modifier == null)
                {
                    throw new ArgumentNullException(nameof(modifier));
                }
                if (parent == null)
                {
                    throw new ArgumentNullException(nameof(parent));
                }
                // A modifier uses its own cooking place and time, so it can load a different
                // cooking place than its parent.
                CookingPlaceType = modifier.GetCookingPlaceType();
                CookingRequiredTime = modifier.CookingRequiredTime ?? CalculateCookingRequiredTime(modifier.Dish, modifier.GetCookingPlaceType());
                Amount = modifier.Dish.UseBalanceForSell ? 1 : (int)Math.Ceiling(modifier.Amount);
                // Print time is borrowed from the parent, so a modifier counts as printed exactly
                // when its dish does.
                PrintTime = parent.PrintTime;
                IsValidForPrediction = CalculateIsValidForPrediction();

            }
			#endregion
            #endregion

            #region Properties

            public ICookingPlaceType CookingPlaceType { get; }

            public TimeSpan CookingRequiredTime { get; }

            public DateTime? PrintTime { get; }

            public int Amount { get; }

            public bool IsValidForPrediction { get; }

            #endregion

            #region Aux
            
            /// <summary>
            /// The peak state is read when the entry is built, so the time is fixed at that moment.
            /// </summary>
            private TimeSpan CalculateCookingRequiredTime(IProduct product, ICookingPlaceType cookingPlaceType)
            {
                var peak = cookingTimeService.IsTimePeakNow();
                return CookingTimeHelper.GetCookingRequiredTime(peak, product, cookingPlaceType);
            }

            private bool CalculateIsValidForPrediction()
            {
                // Only printed entries younger than DishCookingOverdueTimes multiples of their
                // required time are valid. With 4 minutes required, an entry printed 15 minutes
                // ago is valid (15 < 20), while one printed 25 minutes ago is not.
                return PrintTime != null && DateTime.Now - PrintTime.Value < (CookingRequiredTime.Multiply(DishCookingOverdueTimes));
            }

            #endregion
        }

        #endregion

        #endregion

        #region Utils

        /// <summary>
        /// Example for one cooking place: a valid entry printed 10 minutes ago needs 6 minutes for
        /// amount 2, and an unprinted new entry needs 5. The clock starts at now minus 10, adds 12
        /// and 5, and ends at now plus 7, giving 7.
        /// </summary>
        private static Dictionary<ICookingPlaceType, int> CalculateItemsRemainingCookingTime(ICollection<CommonForPredictionItem> items)
        {
            // Taken once so the start times and the final subtraction use the same instant.
            var now = DateTime.Now;
            var remainingCookingTimeByCookingPlace = items.GroupBy(i => i.CookingPlaceType).ToDictionary(g => g.Key,
                                                                                                         g =>
                                                                                                         g.Any(i => i.IsValidForPrediction) ? g.Where(i => i.IsValidForPrediction).Min(i => i.PrintTime.Value) : now);
            // Times accumulate in one dictionary slot per cooking place, so its entries are
            // treated as cooked one after another, not in parallel.
            items.ForEach(item => remainingCookingTimeByCookingPlace[item.CookingPlaceType] = remainingCookingTimeByCookingPlace[item.CookingPlaceType].Add(CalculateItemRemainingCookingTime(item)));
            return remainingCookingTimeByCookingPlace.ToDictionary(p => p.Key,
                                                                   p =>
                                                                   {
                                                                       var expectedDeliveryTime = p.Value - now;
                                                                       // Negative spans, where started work has already run
                                                                       // over, clamp to 0. The cast truncates, so 7.9
                                                                       // minutes reports as 7.
                                                                       return expectedDeliveryTime > TimeSpan.Zero ? (int)expectedDeliveryTime.TotalMinutes : 0;
                                                                   });
        }

        /// <summary>
        /// An unprinted entry adds its full time multiplied by its amount. A printed one adds that
        /// only while still valid, and nothing once overdue.
        /// </summary>
        private static TimeSpan CalculateItemRemainingCookingTime(CommonForPredictionItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            if (item.PrintTime == null)
            {
                return item.CookingRequiredTime.Multiply(item.Amount);
            }
            return item.IsValidForPrediction ? item.CookingRequiredTime.Multiply(item.Amount) : TimeSpan.Zero;
        }

        #endregion

        #endregion

        #endregion
    }
}
