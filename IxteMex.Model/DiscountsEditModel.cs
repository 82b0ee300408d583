/*
 * Backs a screen for editing the discounts of one order. It lists the discounts already applied,
 * the manual discounts, loyalty manual conditions and price categories that can still be picked,
 * and flags that decide which customer, card and coupon buttons are shown. Every collection is
 * created in the constructor, but only Update fills them, reading Order.Builder through the
 * Services facade. The editable candidates flow through a chain: availableItems, then the
 * name-sorted AvailableItems, then a filter driven by SearchString, then the DiscountProxyList
 * used for scrolling. IsFromOrder and PaymentSplitMode choose how the sums and per-item flags are
 * computed.
 */
namespace IxteMex.Model
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;

	using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
	using IxteMex.Common.Ui.CustomControls;
	using IxteMex.Common.Ui.Core.Collections;
	using IxteMex.Common.Ui.MvcFramework;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Discount;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PriceCategories;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
	using IxteMex.Model.DiscountItem;
	using IxteMex.Model.PriceCategories;
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Common.ObjectPaths;
	using Brarovo.Framework.Data;
	using Brarovo.Framework.Src.Common;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.Data.Discounts;
	using Brarovo.CashServer.Services.Data.Orders;
	using Brarovo.CashServer.Services.Data.PriceList;
	using Brarovo.CashServer.Services.Extensions;

	using IDiscountItemModel = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Discount.IDiscountItemModel;

	/// <summary>
	/// Dependency-object model: the collections registered through AddDisposable are tied to the
	/// lifetime of this model and are released with it.
	/// </summary>
	internal sealed class DiscountsEditModel : DisposableModelBase<DiscountsEditModel>, IDiscountsEditModel
	{
		/// <summary>
		/// Filtered view of AvailableItems that keeps only the items matching SearchString; it is
		/// the source of DiscountProxyList.
		/// </summary>
		private readonly ReadOnlyFilterCollection<IDiscountItemModelBase> selectedFilteredDiscounts;

		/// <summary>
		/// Orders items by Name. It is also given to the price category collection, which compiles
		/// only because IPriceCategoryItemModel is an IDiscountItemModelBase.
		/// </summary>
		private static readonly IComparer<IDiscountItemModelBase> AvailableItemsComparer =
			new ByKeyComparer<IDiscountItemModelBase, string>(item => item.Name);

		/// <summary>
		/// Static, so a single offset object is handed to the proxy list of every instance of this
		/// model.
		/// </summary>
		private static readonly ScrollProxyOffsetData OffsetData = new ScrollProxyOffsetData();

		/// <summary>
		/// Replaced as a whole by Set at the end of each Update.
		/// </summary>
		public ObservableCollectionEx<IDiscountItemModelBase> SelectedDiscounts { get; }

		/// <summary>
		/// Mutable backing list; consumers see it only sorted and read-only through AvailableItems.
		/// </summary>
		private readonly ObservableCollection<IDiscountItemModelBase> availableItems =
			new ObservableCollection<IDiscountItemModelBase>();

		private readonly ObservableCollection<IPriceCategoryItemModel> availablePriceCategories =
			new ObservableCollection<IPriceCategoryItemModel>();

		public ReadOnlySortingObservableCollection<IDiscountItemModelBase> AvailableItems { get; }

		public ReadOnlySortingObservableCollection<IPriceCategoryItemModel> AvailablePriceCategories { get; }

		public IScrollProxyList DiscountProxyList { get; }
        
        public IOrderModel Order { get; }

		public IDeliveryModel Delivery { get; }

		public ILoyaltyModel Loyalty { get; }

		/// <summary>
		/// Photo identification needs the order context, a loyalty model, the loyalty service
		/// setting switched on, and a non-delivery order.
		/// </summary>
		public bool AllowIdentificationByPhoto => IsFromOrder
		                                          && Loyalty != null
		                                          && Services.BraratroCard51.IsAuthByPhotoEnabled
		                                          && !Order.IsDeliveryOrder;
		
		public bool IsFromOrder { get; }

		private ISplitByDishInfo SplitByDishInfo { get; }

		private PaymentSplitMode? PaymentSplitMode { get; }

		public Guid? GuestId { get; }

		public bool IsForGuest { get; }

		/// <summary>
		/// Only order is checked for null. SplitByDishInfo must be non-null when the split mode is
		/// SplitByDish, and GuestId must have a value when IsForGuest filtering meets a discount
		/// limited to guests, because Update reads both without checks.
		/// </summary>
		public DiscountsEditModel(IOrderModel order, IDeliveryModel delivery, ILoyaltyModel loyalty, DiscountsEditType discountsEditType, ISplitByDishInfo splitByDishInfo, Guid? guestId, PaymentSplitMode? paymentSplitMode)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			Order = order;
			Delivery = delivery;
			Loyalty = loyalty;
			SplitByDishInfo = splitByDishInfo;
			PaymentSplitMode = paymentSplitMode;
			GuestId = guestId;

			SelectedDiscounts = new ObservableCollectionEx<IDiscountItemModelBase>();

			AvailableItems = AddDisposable(
				ReadOnlySortingObservableCollection<IDiscountItemModelBase>.Create(
					availableItems, AvailableItemsComparer));

			AvailablePriceCategories = AddDisposable(
				ReadOnlySortingObservableCollection<IPriceCategoryItemModel>.Create(
					availablePriceCategories, AvailableItemsComparer));

			// The path ignores the item and points at this model's SearchString, so the filter
			// collection knows which property its predicate depends on.
			var criterionPath = ObjectPath.Create<IDiscountItemModelBase>(
				_ => this)
				.Combine(SearchStringProperty);

			// Chain order matters: the filter reads the sorted view, so filtered items keep the
			// name order.
			selectedFilteredDiscounts = AddDisposable(
				ReadOnlyFilterCollection<IDiscountItemModelBase>.Create(
					AvailableItems,
					DiscountSearchFilter,
					criterionPath));
			
			DiscountProxyList = AddDisposable(
				ScrollProxyList<IDiscountItemModelBase>.Create(
					selectedFilteredDiscounts,
					false,
					OffsetData));
			
			// && binds tighter than ||. So IsForGuest is true for SplitByPrice when split orders
			// are disabled for that mode, or for SplitByDish when they are disabled for that mode.
			// For example, SplitByDish with EnableSplitOrderForSplitByDishPayment false gives
			// true. A null split mode gives false.
			IsFromOrder = discountsEditType == DiscountsEditType.FromOrder;
			IsForGuest = PaymentSplitMode == Brarovo.CashServer.Services.Data.PaymentSplitMode.SplitByPrice &&
				        !Services.Config.CashServerConfig.EnableSplitOrderForSplitByPricePayment ||
				        PaymentSplitMode == Brarovo.CashServer.Services.Data.PaymentSplitMode.SplitByDish &&
				        !Services.Config.CashServerConfig.EnableSplitOrderForSplitByDishPayment;
		}
		
		/// <summary>
		/// Every search word must be a substring of some word of the name. For example, "gold 10"
		/// matches "Gold card 10%", but "card 5" does not. A doubled space yields an empty search
		/// word, which is contained in every word and so excludes nothing.
		/// </summary>
		private bool DiscountSearchFilter(IDiscountItemModelBase discount)
		{
			if (SearchString.IsNullOrWhiteSpace())
			{
				return true;
			}
			
			var searchStringArr = SearchString.ToLower().Split(' ');
			var discountNameArr = discount.Name.ToLower().Split(' ');
			
			return searchStringArr.Select(searchStringWord => discountNameArr.Any(discountNameWord => discountNameWord.Contains(searchStringWord))).All(res => res);
		}
		
		/// <summary>
		/// Rebuilds everything in a fixed order. First the base sum, then prices and applied
		/// discounts, then the models, the available list, the selected list, the button flags, and
		/// finally the discounted sum.
		/// </summary>
		public void Update()
		{
			decimal orderEntriesSumWithoutDiscount;
			// In the order context the order's own sum is used. Otherwise the split mode picks the
			// sum: split entry costs for SplitByDish, the builder's full sum for SplitByPrice, or
			// Order.Sum for WholeOrder. A null mode outside the order context reaches the default
			// branch and throws.
			if (IsFromOrder)
			{
				orderEntriesSumWithoutDiscount = Order.Sum;
			}
			else
			{
				switch (PaymentSplitMode)
				{
					case Brarovo.CashServer.Services.Data.PaymentSplitMode.SplitByDish:
						orderEntriesSumWithoutDiscount = SplitByDishInfo.Entries.Sum(item => item.Cost);
						break;
						
					case Brarovo.CashServer.Services.Data.PaymentSplitMode.SplitByPrice:
						orderEntriesSumWithoutDiscount = Services.Orders.GetFullSum(Order.Builder);
						break;
						
					case Brarovo.CashServer.Services.Data.PaymentSplitMode.WholeOrder:
						orderEntriesSumWithoutDiscount = Order.Sum;
						break;
						
					default:
						throw new NotImplementedException("Unknown payment split mode!");
				}
			}
			
			// Assigned before the models are built, since each model receives
			// OrderEntriesSumWithoutDiscount.
			OrderEntriesSumWithoutDiscount = orderEntriesSumWithoutDiscount;
			
			// Computed once and reused both for the applied discounts and for the SplitByPrice
			// discounted sum below.
			IOrderPrices orderPrices = Services.PriceList
				.CalculateOrderPrices(Order.Builder.Items, Order.Builder);
			

		    // Materialised because it is enumerated several times: for the models, for the
		    // available items, and for per-entry discount sums.
		    var appliedDiscounts = Services.Discounts
		        .ApplyOrGetFixedDiscountsIncludingZeros(Order.Builder, orderPrices)
		        .ToList();

			// Each applied discount becomes a model flagged as active. For card discounts, the
			// display name comes from the customer entity when one is found, and otherwise from
			// the card owner. Other discounts get a null customer and a null name.
			List<IDiscountItemModelBase> discountItemModels = appliedDiscounts
				.Select(discount =>
					{
						var cardDiscount = discount.Discount as ICardDiscountItem;
						Guid? customerId = cardDiscount?.CustomerId;
						var customer = customerId.HasValue ? Services.CommonEntities.Get<ICustomerEntity>(customerId.Value) : null;
						string customerNameOrCard = customer != null ? customer.NameSurname() : cardDiscount?.Card.OwnerName;
						return ModelFactory.GetDiscountItem(
							discount,
							customerId,
							OrderEntriesSumWithoutDiscount,
							customerNameOrCard,
							IsDiscountItemActiveInCurrentContext(discount.Discount, true),
							IsDiscountItemReadOnlyInCurrentContext(discount.Discount, true),
							IsDiscountItemCanDeleteInCurrentContext(discount.Discount, true),
							Order.Builder.BraratroCard51Info.Coupons,
							CalculateDiscountGuestSum(discount, Order.Builder));
					}
					).ToList();

			// Ids of the items in the order's multiple selection, handed to the service together
			// with the applied discounts.
			var itemsInMultipleSelection = 
				Order.ItemsInMultipleSelection.Select(x => x.Id).ToHashSet(GuidComparer.Default);

			IAppliedDiscountItem[] locallyAvailableDiscountItems = 
				Services.Discounts.GetAvailableAppliedDiscountItems(
					Order.Builder, 
					appliedDiscounts,
					itemsInMultipleSelection).ToArray();
			
			// Only manual discount types are offered. The left join by discount type lets an
			// already applied discount reuse its existing model, so the same instance sits in both
			// lists. An unmatched type gets a new model with no customer, flags evaluated as
			// inactive, and no guest sum.
			availableItems.Set(
			    
			    locallyAvailableDiscountItems
					.Where(item =>  item.Discount.Type.IsManual)
			        .LeftOuterJoin(
			            discountItemModels.OfType<IDiscountItemModel>(),
			            item => item.Discount.Type,
			            model => model.AppliedDiscountItem.Discount.Type)
			        .Select(p =>
			                p.Second.GetValueOrDefault() ?? ModelFactory.GetDiscountItem(
			                    p.First, 
			                    null,
			                    OrderEntriesSumWithoutDiscount,
			                    null,
			                    IsDiscountItemActiveInCurrentContext(p.First.Discount, false),
			                    IsDiscountItemReadOnlyInCurrentContext(p.First.Discount, false),
			                    IsDiscountItemCanDeleteInCurrentContext(p.First.Discount, false),
			                    Order.Builder.BraratroCard51Info.Coupons,
			                    null)));

			// A coupon-only card model is added when no card model exists yet. This happens only
			// when Coupons is an IList with at least one element.
			if (!discountItemModels.Any(d => d is IBraratroCardItemModel))
			{
				if (Order.Builder.BraratroCard51Info?.Coupons is IList<ICard51CouponInfo> coupons && coupons.Count > 0)
				{
					discountItemModels.Add(new BraratroCardItemModel(coupons.ToList()));
				}
			}

			// Manual conditions are appended after Set, outside the join, and are enumerated
			// lazily here.
			availableItems.AddRange(SelectManualConditions());
			
			// Price categories and customers are shown only when the screen is opened from the
			// order itself.
			if (IsFromOrder)
			{
				availablePriceCategories.Set(SelectAvailablePriceCategories());

				// The applied price category also appears among the selected items, marked active.
				if (Order.Builder.AppliedPriceCategory != null)
				{
					Guid? customerId = TryGetCustomerId(Order.Builder.AppliedPriceCategory);
					string ownerInformation = TryGetOwnerInformation(Order.Builder.AppliedPriceCategory);
					discountItemModels.Add(new PriceCategoryItemModel(Order.Builder.AppliedPriceCategory.PriceCategory, customerId, ownerInformation, true));
				}

				// A customer attached to the order gets a plain customer model only when no
				// discount model and no price category already carries that id. For example, with
				// customers A and B and a card discount for A, only B is added.
				var customerIds = Order.Builder.CustomerIds.ToHashSet();
				
				discountItemModels.AddRange(customerIds
					.Except(discountItemModels
						.OfType<IDiscountItemModel>()
						.Where(discountItemModel => discountItemModel.CustomerId.HasValue)
						.Select(discountItemModel => discountItemModel.CustomerId.Value))
					.Except(discountItemModels
						.OfType<IPriceCategoryItemModel>()
						.Where(priceCategory => priceCategory.CustomerId.HasValue)
						.Select(priceCategory => priceCategory.CustomerId.Value))
					.Select(customerId => new CustomerItemModel(
						Services.CommonEntities.Get<ICustomerEntity>(customerId),
						!Order.IsDeliveryOrder)));
			}
			
			// In guest mode these are kept: non-discount models, discounts that are not simple or
			// that carry no guest or entry restriction, discounts whose guest ids include GuestId,
			// and discounts whose entry ids match any entry of the split.
			if (IsForGuest)
			{
				discountItemModels = discountItemModels
					.Where(
						selectedDiscount =>
						{
							if (!(selectedDiscount is IDiscountItemModel dp))
							{
								return true;
							}

							var appliedSimpleItem = dp.AppliedDiscountItem.Discount as ISimpleDiscountItem;
							if (appliedSimpleItem == null
							    || !(appliedSimpleItem.ApplicableGuestIds != null
							         || appliedSimpleItem.ApplicableEntryIds != null))
							{
								return true;
							}

							if (appliedSimpleItem.ApplicableGuestIds != null)
							{
								if (appliedSimpleItem.ApplicableGuestIds.ContainsKey(GuestId.Value))
								{
									return true;
								}
							}

							return appliedSimpleItem.ApplicableEntryIds != null
							       && appliedSimpleItem.ApplicableEntryIds.Any(i =>
								       SplitByDishInfo.Entries.Any(j => j.OrderEntryId == i.Key));
							
						})
					.ToList();
			}
			
			// Set swaps the whole list contents at once.
			SelectedDiscounts.Set(discountItemModels);

			// Queried once and shared by the card number and customer search flags.
			bool isThereAnyCustomersWithDiscountAvailable = Services.Search.HasCustomers();
			// The card number input shows when something could be found by it: a price category,
			// an available card discount that can be applied by number, any customers, or the
			// loyalty service. It also needs the order context and must not be a delivery order
			// that already has a customer. A discount with a null Type counts as none.
			ShowInputCardNumberButton = (ModelFactory.AllPriceCategories.PriceCategories.Count > 0 ||
									   locallyAvailableDiscountItems.Any(item =>
										  {
											  var discountItem = item.Discount.Type;
											  if (discountItem == null)
											  {
												  return false;
											  }
											  return discountItem.IsCard && discountItem.CanApplyByCardNumber;
										  }) ||
									   isThereAnyCustomersWithDiscountAvailable ||
									   Services.BraratroCard51.IsEnabled)
									   && (!Order.IsDeliveryOrder || Delivery?.Customer == null)
									   && IsFromOrder;
			ShowSearchCustomerButton = isThereAnyCustomersWithDiscountAvailable
										&& (!Order.IsDeliveryOrder || Delivery?.Customer == null)
										&& IsFromOrder;
			ShowNewCustomerButton = (!Order.IsDeliveryOrder || Delivery?.Customer == null)
										&& IsFromOrder;
			// Offered only for a delivery whose customer exists and is not new, while the
			// delivery's order still has no customers.
			ShowAddDeliveryDefaultGuestButton = Order.IsDeliveryOrder &&
												Delivery?.Customer != null &&
												!Delivery.Customer.IsNew &&
												IsFromOrder &&
												!Delivery.Order.Builder.CustomerIds.Any();
			ShowCustomerInfoButton = Order.Builder.CustomerIds.Any() && IsFromOrder;
			// Referrer editing needs a loyalty model and loyalty authorization data on the order.
			CanEditCustomerReferrer = Loyalty != null &&
										Order.Builder.BraratroCard51Info?.AuthorizationData != null &&
										IsFromOrder;
			ShowAddCouponButton = Loyalty != null && IsFromOrder;

		    // Mirrors the base sum switch. SplitByDish subtracts each entry's applied discount
		    // from its cost; for example, costs 100 and 50 with discounts 10 and 0 give 140.
		    // SplitByPrice asks the order service using the prices and discounts computed above,
		    // and the remaining cases use TotalSum.
		    decimal orderEntriesSumWithDiscount;

		    if (IsFromOrder)
		    {
		        orderEntriesSumWithDiscount = Order.TotalSum;
		    }
                
		    else
		    {
		        switch (PaymentSplitMode)
		        {
			        case Brarovo.CashServer.Services.Data.PaymentSplitMode.SplitByDish:
				        orderEntriesSumWithDiscount = SplitByDishInfo.Entries.Sum(item => item.Cost -
				                                                                          appliedDiscounts.GetDiscountSumFor(item.OrderEntryId));

				        break;
			        case Brarovo.CashServer.Services.Data.PaymentSplitMode.SplitByPrice:
				        orderEntriesSumWithDiscount = Services.Orders.GetResultSum(Order.Builder,
				            orderPrices,
				            appliedDiscounts,
				            null);

				        break;
			        case Brarovo.CashServer.Services.Data.PaymentSplitMode.WholeOrder:
				        orderEntriesSumWithDiscount = Order.TotalSum;

				        break;
			        default:
				        // A null mode cannot reach this line, because the first switch already
				        // threw for it.
				        throw new InvalidEnumArgumentException(nameof(PaymentSplitMode), (int)PaymentSplitMode.Value,
					        typeof(PaymentSplitMode));
		        }
		    }
			OrderEntriesSumWithDiscount = orderEntriesSumWithDiscount;
        }

		/// <summary>
		/// Share of one discount for the current split. SplitByPrice recomputes the fixed discounts
		/// for the whole order on every call and takes the sum of the first one with the same type
		/// id, or null if there is none. SplitByDish sums the discount over the split's entries.
		/// Any other mode gives null.
		/// </summary>
		private decimal? CalculateDiscountGuestSum(IAppliedDiscountItem appliedDiscountItem, IBaseOrder order)
		{
			switch (PaymentSplitMode)
			{
				case Brarovo.CashServer.Services.Data.PaymentSplitMode.SplitByPrice:
					return Services.Discounts
						.ApplyOrGetFixedDiscounts(order, null)
						.FirstOrDefault(item => item.Discount.Type.Id == appliedDiscountItem.Discount.Type.Id)?
						.GetDiscountSum();
				
				case Brarovo.CashServer.Services.Data.PaymentSplitMode.SplitByDish:
					return SplitByDishInfo.Entries.Sum(item => appliedDiscountItem.GetDiscountSumFor(item.OrderEntryId));
			}
			
			return null;
		}

		/// <summary>
		/// Outside SplitByDish without split orders, every discount is read-only. Inside that mode,
		/// non-simple or entry-limited discounts and active discounts without guest limits are
		/// editable. For example, an active simple discount limited to guests stays read-only.
		/// </summary>
		private bool IsDiscountItemReadOnlyInCurrentContext(IDiscountItem discountItem, bool isActive)
		{
			if (PaymentSplitMode == Brarovo.CashServer.Services.Data.PaymentSplitMode.SplitByDish
			     && !Services.Config.CashServerConfig.EnableSplitOrderForSplitByDishPayment)
			{
				var simpleItem = discountItem as ISimpleDiscountItem;
				if (simpleItem == null || simpleItem.ApplicableEntryIds != null)
				{
					return false;
				}

				if (isActive && simpleItem.ApplicableGuestIds == null)
				{
					return false;
				}
			}

			return true;
		}
		
		/// <summary>
		/// Card, rounding and correction discounts can never be deleted. In SplitByDish without
		/// split orders, an active discount is deletable only if every guest it is limited to is
		/// this guest; for example, guests {G1} with GuestId G1 give true, and {G1, G2} give false.
		/// In all other modes the result is true.
		/// </summary>
		private bool IsDiscountItemCanDeleteInCurrentContext(IDiscountItem discountItem, bool isActive)
		{
			if (discountItem is IBraratroCardDiscountItem 
				|| discountItem is IRoundSumDiscountItem 
				|| discountItem is IRoundPricePerUnitDiscountItem 
				|| discountItem is ICorrectionDiscountItem)
			{
				return false;
			}

			if (PaymentSplitMode == Brarovo.CashServer.Services.Data.PaymentSplitMode.SplitByDish
				&& !Services.Config.CashServerConfig.EnableSplitOrderForSplitByDishPayment)
			{
				var simpleItem = discountItem as ISimpleDiscountItem;
				if (simpleItem == null || simpleItem.ApplicableEntryIds != null)
				{
					return false;
				}

				if (isActive)
				{
					return simpleItem.ApplicableGuestIds != null
						   && simpleItem.ApplicableGuestIds.All(i => i.Key == GuestId);
				}
			}
			
			return true;
		}

		/// <summary>
		/// Reads the loyalty data cached for this order id. It yields nothing when that data is
		/// missing or the loyalty info marks the order as split.
		/// </summary>
		private IEnumerable<IManualConditionItemModel> SelectManualConditions()
		{
			var loyalty = Services.BraratroCard51DiscountsCaching.TryGetOrderLoyalty(Order.Id);
			if (loyalty == null || Order.Builder.BraratroCard51Info.OrderSplit)
			{
				return Enumerable.Empty<ManualConditionItemModel>();
			}

			return loyalty.Programs
				.SelectMany(loyaltyProgram => loyaltyProgram.ManualConditions,
					(loyaltyProgram, manualCondition) => new { loyaltyProgram, manualCondition })
				.Where(a => 
				{
					// From the order all conditions are offered. At payment only those usable on
					// the cashier screen are offered, and only when the whole order is paid.
					if (IsFromOrder)
					{
						return true;
					}

					return a.manualCondition.IsApplicableOnCashierScreen
						   && PaymentSplitMode == Brarovo.CashServer.Services.Data.PaymentSplitMode.WholeOrder;
				})
				.Select(a => new ManualConditionItemModel(
					a.manualCondition.Id,
					a.manualCondition.Name,
					a.loyaltyProgram.Name,
					Order.Builder.BraratroCard51Info.AppliedManualConditions.Contains(a.manualCondition.Id),
					a.manualCondition.IsDynamicDiscount));
		}

	    /// <summary>
	    /// One model per known price category. All of them share the customer and owner of the
	    /// currently applied category, and each is active when its id matches that category.
	    /// </summary>
	    private IEnumerable<IPriceCategoryItemModel> SelectAvailablePriceCategories()
	    {
		    var currentPriceCategory = Order.Builder.AppliedPriceCategory;
		    Guid? customerId = TryGetCustomerId(currentPriceCategory);
		    string ownerInformation = TryGetOwnerInformation(currentPriceCategory);

		    return ModelFactoryBase.Instance.AllPriceCategories.PriceCategories
			    .Select(priceCategory => new
			    {
				    priceCategory,
				    isActive = currentPriceCategory != null &&
				               priceCategory.Id == currentPriceCategory.PriceCategory.Id
			    })
			    .Select(a => new PriceCategoryItemModel(a.priceCategory.ClientPriceCategory, customerId, ownerInformation, a.isActive));
	    }

	    /// <summary>
	    /// A customer id exists only for categories applied through a discount card.
	    /// </summary>
	    private static Guid? TryGetCustomerId(IAppliedPriceCategory priceCategory)
	    {
		    if (priceCategory == null)
		    {
			    return null;
		    }

		    var priceCategoryWithCard = priceCategory as IPriceCategoryByDiscountCard;
		    if (priceCategoryWithCard == null)
		    {
			    return null;
		    }
		    
		    return priceCategoryWithCard.CustomerId;
	    }
	    
	    /// <summary>
	    /// Tries the customer's name first. Then it tries the card owner, found by a non-blank
	    /// Card. Otherwise it returns null.
	    /// </summary>
	    private static string TryGetOwnerInformation(IAppliedPriceCategory priceCategory)
	    {
		    if (priceCategory == null)
		    {
			    return null;
		    }
		    
		    var customerId = TryGetCustomerId(priceCategory);
		    if (customerId.HasValue)
		    {
			    return Services.CommonEntities.Get<ICustomerEntity>(customerId.Value).Name;
		    }

		    var discountCardInfo = !string.IsNullOrWhiteSpace(priceCategory.Card)
						    ? Services.Discounts.GetCardInfo(priceCategory.Card)
						    : null;
		    if (discountCardInfo == null)
		    {
			    return null;
		    }

		    return discountCardInfo.OwnerName;
	    }

	    /// <summary>
	    /// From the order, a selectively applicable simple discount with a non-empty item selection
	    /// is active only if it is limited to entries and one of the selected items is among them.
	    /// Every other case keeps the passed isActive. At payment, a guest-limited simple discount
	    /// is active only for the split's guest.
	    /// </summary>
	    private bool IsDiscountItemActiveInCurrentContext(IDiscountItem discountItem, bool isActive)
		{
			if (IsFromOrder)
			{
				var appliedSimpleItem = discountItem as ISimpleDiscountItem;
			    // The direct cast requires every simple discount type that is not a service fee to
			    // be an ICardDiscountType; any other type throws InvalidCastException.
			    if (appliedSimpleItem == null 
				    || appliedSimpleItem.Type is IServiceFeeDiscountType 
				    || !((ICardDiscountType)appliedSimpleItem.Type).CanBeAppliedSelectively)
			    {
			    	return isActive;
			    }

				var selectedItems = Order.GetSelectedOrderItems(false).ToList();
				
			    if (selectedItems.IsEmpty())
			    {
					return isActive;
			    }
				
				if (appliedSimpleItem.ApplicableEntryIds != null)
				{
					// The selected items are used directly as keys of ApplicableEntryIds, so they
					// must have the key type of that dictionary.
					return selectedItems.Any(appliedSimpleItem.ApplicableEntryIds.ContainsKey);
				}

				// With items selected and no entry limit, the discount is shown as not active.
				return false;
			}

			if (SplitByDishInfo == null)
			{
				return isActive;
			}
			var simpleItem = discountItem as ISimpleDiscountItem;
			if (simpleItem == null || simpleItem.Type is IServiceFeeDiscountType)
			{
				return isActive;
			}
			return simpleItem.ApplicableGuestIds?.ContainsKey(SplitByDishInfo.Guest.Id) ?? isActive;
		}

		/// <summary>
		/// Publicly writable selection, held as a dependency property.
		/// </summary>
		public static readonly DependencyProperty SelectedItemProperty =
			Register<IDiscountItemModelBase>(o => o.SelectedItem);

		public IDiscountItemModelBase SelectedItem
		{
			get { return (IDiscountItemModelBase)GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}

		/// <summary>
		/// The key stays private, so only this class can set the flag, through the private setter
		/// that Update uses. The same pattern is repeated for each read-only flag and sum below.
		/// </summary>
		private static readonly DependencyPropertyKey ShowInputCardNumberButtonPropertyKey =
			RegisterReadOnly<bool>(o => o.ShowInputCardNumberButton);

		public static readonly DependencyProperty ShowInputCardNumberButtonProperty =
			ShowInputCardNumberButtonPropertyKey.DependencyProperty;

		public bool ShowInputCardNumberButton
		{
			get { return (bool)GetValue(ShowInputCardNumberButtonProperty); }
			private set { SetValue(ShowInputCardNumberButtonPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey ShowSearchCustomerButtonPropertyKey =
			RegisterReadOnly<bool>(o => o.ShowSearchCustomerButton);

		public static readonly DependencyProperty ShowSearchCustomerButtonProperty =
			ShowSearchCustomerButtonPropertyKey.DependencyProperty;

		public bool ShowSearchCustomerButton
		{
			get { return (bool)GetValue(ShowSearchCustomerButtonProperty); }
			private set { SetValue(ShowSearchCustomerButtonPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey ShowNewCustomerButtonPropertyKey =
			RegisterReadOnly<bool>(o => o.ShowNewCustomerButton);

		public static readonly DependencyProperty ShowNewCustomerButtonProperty =
			ShowNewCustomerButtonPropertyKey.DependencyProperty;

		public bool ShowNewCustomerButton
		{
			get { return (bool)GetValue(ShowNewCustomerButtonProperty); }
			private set { SetValue(ShowNewCustomerButtonPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey ShowAddDeliveryDefaultGuestButtonPropertyKey =
			RegisterReadOnly<bool>(o => o.ShowAddDeliveryDefaultGuestButton);

		public static readonly DependencyProperty ShowAddDeliveryDefaultGuestButtonProperty =
			ShowAddDeliveryDefaultGuestButtonPropertyKey.DependencyProperty;

		public bool ShowAddDeliveryDefaultGuestButton
		{
			get { return (bool) GetValue(ShowAddDeliveryDefaultGuestButtonProperty); }
			private set { SetValue(ShowAddDeliveryDefaultGuestButtonPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey ShowCustomerInfoButtonPropertyKey =
			RegisterReadOnly<bool>(o => o.ShowCustomerInfoButton);

		public static readonly DependencyProperty ShowCustomerInfoButtonProperty =
			ShowCustomerInfoButtonPropertyKey.DependencyProperty;

		public bool ShowCustomerInfoButton
		{
			get { return (bool)GetValue(ShowCustomerInfoButtonProperty); }
			private set { SetValue(ShowCustomerInfoButtonPropertyKey, value); }
		}

		/// <summary>
		/// Writable from outside. Update neither reads nor sets it.
		/// </summary>
		public static readonly DependencyProperty IsCustomerReferrerSetProperty =
			Register<bool>(o => o.IsCustomerReferrerSet);

		public bool IsCustomerReferrerSet
		{
			get { return (bool) GetValue(IsCustomerReferrerSetProperty); }
			set { SetValue(IsCustomerReferrerSetProperty, value); }
		}

		private static readonly DependencyPropertyKey CanEditCustomerReferrerPropertyKey =
			RegisterReadOnly<bool>(o => o.CanEditCustomerReferrer);

		public static readonly DependencyProperty CanEditCustomerReferrerProperty =
			CanEditCustomerReferrerPropertyKey.DependencyProperty;

		public bool CanEditCustomerReferrer
		{
			get { return (bool)GetValue(CanEditCustomerReferrerProperty); }
			private set { SetValue(CanEditCustomerReferrerPropertyKey, value); }
		}

		/// <summary>
		/// Writable from outside. Update neither reads nor sets it.
		/// </summary>
		public static readonly DependencyProperty ShowPriceCategoriesProperty =
			Register<bool>(o => o.ShowPriceCategories);

		public bool ShowPriceCategories
		{
			get { return (bool) GetValue(ShowPriceCategoriesProperty); }
			set { SetValue(ShowPriceCategoriesProperty, value); }
		}

		private static readonly DependencyPropertyKey ShowAddCouponButtonPropertyKey =
			RegisterReadOnly<bool>(o => o.ShowAddCouponButton);

		public static readonly DependencyProperty ShowAddCouponButtonProperty =
			ShowAddCouponButtonPropertyKey.DependencyProperty;

		public bool ShowAddCouponButton
		{
			get { return (bool)GetValue(ShowAddCouponButtonProperty); }
			private set { SetValue(ShowAddCouponButtonPropertyKey, value); }
		}
		
		/// <summary>
		/// Set by Update before any discount model is built.
		/// </summary>
		private static readonly DependencyPropertyKey OrderEntriesSumWithoutDiscountPropertyKey =
			RegisterReadOnly<decimal>(o => o.OrderEntriesSumWithoutDiscount);

		public static readonly DependencyProperty OrderEntriesSumWithoutDiscountProperty =
			OrderEntriesSumWithoutDiscountPropertyKey.DependencyProperty;

		public decimal OrderEntriesSumWithoutDiscount
		{
			get { return (decimal)GetValue(OrderEntriesSumWithoutDiscountProperty); }
			private set { SetValue(OrderEntriesSumWithoutDiscountPropertyKey, value); }
		}

		/// <summary>
		/// Set as the last step of Update.
		/// </summary>
		private static readonly DependencyPropertyKey OrderEntriesSumWithDiscountPropertyKey =
			RegisterReadOnly<decimal>(o => o.OrderEntriesSumWithDiscount);

		public static readonly DependencyProperty OrderEntriesSumWithDiscountProperty =
			OrderEntriesSumWithDiscountPropertyKey.DependencyProperty;

		public decimal OrderEntriesSumWithDiscount
		{
			get { return (decimal)GetValue(OrderEntriesSumWithDiscountProperty); }
			private set { SetValue(OrderEntriesSumWithDiscountPropertyKey, value); }
		}
        
        /// <summary>
        /// Any change reruns DiscountSearchFilter through the criterion path. A null or whitespace
        /// value shows every item.
        /// </summary>
        public static readonly DependencyProperty SearchStringProperty =
			Register<string>(o => o.SearchString);
		
		public string SearchString
		{
			get { return (string)GetValue(SearchStringProperty); }
			set { SetValue(SearchStringProperty, value); }
		}
	}
}
