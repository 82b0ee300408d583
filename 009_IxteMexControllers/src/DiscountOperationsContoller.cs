/*
 * Applies and removes discounts and price categories on an order from a cashier's screen or from a
 * rolled or typed card, asking for permissions and showing messages along the way. Card input
 * flows from TryFindAndApplyDiscountOrPriceCategoryByCard through the card-type helpers, which
 * build candidate discount items. Each candidate then passes through CheckDiscountAuth and
 * InitializeDiscount before the discount service adds it to the whole order or to the selected
 * order items. After a change to an order whose bill was cancelled without confirmation, every
 * mutating path recalculates the confirmed result sums. Refusals come back as false or null, and
 * the user is usually shown a message; cancelled popups end the operation through exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Common.DiscountCards;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.Discount;
using IxteMex.Common.MVCFramework.ModelInterfaces.Extensions;
using IxteMex.Common.MVCFramework.ModelInterfaces.PriceCategories;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization;
using Brarovo.Framework.Common.CardProcessor;
using BaseDiscountTypeExt = Brarovo.CashServer.Services.Extensions.BaseDiscountTypeExtensions;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;

namespace IxteMex.Controllers
{
	internal sealed class DiscountOperationsContoller : OperationsController, IDiscountOperationsController
	{
		/// <summary>
		/// Returns false without changes when an equal item is already on the order or the
		/// permission check is refused. A new item built by InitializeDiscount is stored, not the
		/// passed one, so callers must look up the stored instance afterwards. Popups inside
		/// InitializeDiscount may throw when the user cancels.
		/// </summary>
		public bool AddDiscountItemImpl(IBaseOrderBuilder orderBuilder, IDiscountItem discountItem, bool byCardRolling, bool fireEvent = true)
		{
			if (orderBuilder == null)
				throw new ArgumentNullException(nameof(orderBuilder));
			if (discountItem == null)
				throw new ArgumentNullException(nameof(discountItem));
			
			if (orderBuilder.Discounts.Items.Contains(discountItem))
				return false;

			// A null result means the permission dialog was refused or failed, and nothing is
			// added.
			var authData = CheckDiscountAuth(discountItem, orderBuilder, false, byCardRolling);
			if (authData == null)
				return false;

			var discount = InitializeDiscount(discountItem, authData);
			Services.Discounts.AddOrderDiscountItemIfNotExists(orderBuilder, discount, fireEvent: fireEvent);

			var cardDiscountType = discountItem.Type as ICardDiscountType;
			// Only a warning: the discount stays applied even when the order's full sum is below
			// the card's minimum. For example, a minimum of 500 on an order worth 300 still adds
			// the discount but shows the warning.
			if (cardDiscountType?.MinOrderSum != null && cardDiscountType.MinOrderSum > Services.Orders.GetFullSum(orderBuilder))
			{
				MessageBox.ShowWarning(string.Format(Resources.DiscountCardLocalResources.MinOrderSumRestrictionWarning,
					cardDiscountType.MinOrderSum.Value.MoneyToString()));
			}

			// Keeps the confirmed sums of a bill cancelled without confirmation consistent with
			// the changed discount set; the other mutating methods repeat this step.
			if (orderBuilder.BillCancelledWithoutConfirmation)
				Services.Orders.RecalculateConfirmedResultSums(orderBuilder);

			return true;
		}
		
		/// <summary>
		/// Removal asks for permissions in the removing mode, so the checks for manual card input
		/// and card number binding are skipped.
		/// </summary>
		public bool RemoveDiscountItemImpl(IBaseOrderBuilder orderBuilder, IDiscountItem removedItem)
		{
			if (orderBuilder == null)
				throw new ArgumentNullException(nameof(orderBuilder));
			if (removedItem == null)
				throw new ArgumentNullException(nameof(removedItem));

			var authData = CheckDiscountAuth(removedItem, orderBuilder, true);
			if (authData == null)
				return false;

			Services.Discounts.RemoveOrderDiscountItem(orderBuilder, removedItem, authData.User);
			if (orderBuilder.BillCancelledWithoutConfirmation)
				Services.Orders.RecalculateConfirmedResultSums(orderBuilder);

			return true;
		}

		/// <summary>
		/// True only when the discount type allows selective use and at least one order item is
		/// currently selected. Otherwise the caller applies the discount to the whole order.
		/// </summary>
		public bool ShouldApplySelectively(IOrderModel order, IDiscountItem discountItem)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			if (discountItem == null)
				throw new ArgumentNullException(nameof(discountItem));

			if (discountItem.Type.CanApplySelectively() == false)
				return false;

			return order.GetSelectedOrderItems().Any();
		}

		/// <summary>
		/// Adds the discount, or reuses an equal one already on the order, then extends its
		/// applicable entries with the selected items. The existing entries are kept by the union,
		/// so repeated calls accumulate items rather than replace them.
		/// </summary>
		public bool AddDiscountToSelectedItems(IOrderModel order, ISimpleDiscountItem discountItem, bool byCardRolling)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			if (discountItem == null)
				throw new ArgumentNullException(nameof(discountItem));

			var addedDiscount = (ISimpleDiscountItem)order.Builder.Discounts.Items.SingleOrDefault(x => x.Equals(discountItem));
			var needToAdd = addedDiscount == null;
			if (needToAdd)
			{
				// The event is suppressed here because UpdateApplicableEntries below changes the
				// same discount right away.
				if (!AddDiscountItemImpl(order.Builder, discountItem, byCardRolling, fireEvent: false))
					return false;

				// Re-fetched because AddDiscountItemImpl stores a freshly built item rather than
				// discountItem. Single throws if the added item cannot be found again.
				addedDiscount = (ISimpleDiscountItem)order.Builder.Discounts.Items.Single(x => x.Equals(discountItem));
			}
			else
			{
				// An already present discount is not re-added, but the user still needs permission
				// to change its scope.
				if (CheckDiscountAuth(addedDiscount, order.Builder, false, byCardRolling) == null)
					return false;
			}

			var selectedOrderItems = order.GetSelectedOrderItems().ToList();
			var applicableEntries = addedDiscount.ApplicableEntryIds ?? Enumerable.Empty<KeyValuePair<Guid, decimal>>();

			// For a new flexible-sum discount, InitializeDiscount has already asked for the sum.
			// Only an existing one is asked again here, with its last discount offered as the
			// default.
			if (!needToAdd && BaseDiscountTypeExt.DiscountByFlexibleSum(addedDiscount.Type))
				addedDiscount.SetSum(ShowMoneyPopupForDiscount(addedDiscount.Type.Name, addedDiscount.GetLastDiscount()));

			Services.Discounts.UpdateApplicableEntries(order.Builder, addedDiscount, applicableEntries.Union(addedDiscount.GetWithUserSum(selectedOrderItems)));

			if (order.Builder.BillCancelledWithoutConfirmation)
				Services.Orders.RecalculateConfirmedResultSums(order.Builder);

			return true;
		}

		/// <summary>
		/// Removes the selected items from the discount's scope. For example, with entries A, B and
		/// C and B selected, the discount remains on A and C. When A, B and C are all selected, the
		/// whole discount is removed instead.
		/// </summary>
		public bool RemoveDiscountForSelectedItems(IOrderModel order, ISimpleDiscountItem discountItem)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			if (discountItem == null)
				throw new ArgumentNullException(nameof(discountItem));
			if (discountItem.ApplicableEntryIds == null)
				throw new ArgumentException("Discount hasn't applicable items.", nameof(discountItem));

			var selectedOderItems = order.GetSelectedOrderItems().ToHashSet(GuidComparer.Default);
			var remainApplicableEntries =
				discountItem.ApplicableEntryIds.Where(x => !selectedOderItems.Contains(x.Key)).ToList();

			// No entries left means the discount would apply to nothing. RemoveDiscountItemImpl
			// then does its own permission check, so none is done before this branch.
			if (remainApplicableEntries.Count == 0)
				return RemoveDiscountItemImpl(order.Builder, discountItem);

			if (CheckDiscountAuth(discountItem, order.Builder, true) == null)
				return false;

			Services.Discounts.UpdateApplicableEntries(order.Builder, discountItem, remainApplicableEntries);

			if (order.Builder.BillCancelledWithoutConfirmation)
				Services.Orders.RecalculateConfirmedResultSums(order.Builder);

			return true;
		}
		
		/// <summary>
		/// Returns false when the category is already the order's current one, by reference
		/// comparison. It also returns false when manual assignment is disabled for the category or
		/// the permission check fails.
		/// </summary>
		public bool AssignPriceCategory(IOrderModel order, IPriceCategoryModel priceCategoryModel,
			PriceCategoryAssignWay assignWay, IDiscountCardInfo discountCard, AuthCard authCard, Guid? customerId)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			if (priceCategoryModel == null)
				throw new ArgumentNullException(nameof(priceCategoryModel));
			if ((order.PriceCategory == priceCategoryModel))
				return false;
			
			if (assignWay == PriceCategoryAssignWay.Manually && !priceCategoryModel.AssignableManually)
			{
				MessageBox.ShowOk(
					string.Format(Resources.DiscountCardLocalResources.PriceCategoryManuallyAssignDisableMessageTemplate,
						priceCategoryModel.Name),Resources.CommonUILocalResources.PriceCategories);
				return false;
			}
			
			if (!CheckPriceCategoryAssignPermission(assignWay))
				return false;

			// The model's category is set before the service call, which receives the applied
			// category built from the card, auth card and customer given.
			order.PriceCategory = priceCategoryModel;
			Services.Orders.AssignPriceCategory(order.Builder, Services.DataFactory.GetAppliedPriceCategory(priceCategoryModel.ClientPriceCategory, discountCard, authCard, customerId));
			return true;
		}
		
		/// <summary>
		/// Throws when the model has no applied item. The result of RemoveDiscountItemImpl is not
		/// checked, so the second log line is written whether or not removal was allowed.
		/// </summary>
		public void RemoveDiscountItem(IBaseOrderBuilder orderBuilder, IDiscountItemModel removingItem)
		{
			if (orderBuilder == null)
				throw new ArgumentNullException(nameof(orderBuilder));
			if (removingItem == null)
				throw new ArgumentNullException(nameof(removingItem));
			if (removingItem.AppliedDiscountItem == null)
				throw new InvalidOperationException();

			Log.InfoFormat("Discount item {0} to be deleted. Trying to delete.", removingItem.AppliedDiscountItem.Discount.Type.Name);
			RemoveDiscountItemImpl(orderBuilder, removingItem.AppliedDiscountItem.Discount);
			Log.InfoFormat("Discount item {0} was deleted.", removingItem.AppliedDiscountItem.Discount.Type.Name);
		}
		
		/// <summary>
		/// At least one of the two cards is required. The auth card's user price category is
		/// handled first, and a refusal there stops everything. Without a regular card the method
		/// then reports success. A discount card carrying a price category only assigns that
		/// category and returns its result. Otherwise the discount items found for the card are
		/// applied.
		/// </summary>
		public bool TryFindAndApplyDiscountOrPriceCategoryByCard(IOrderModel orderModel, ICardInfo cardInfo, ICardInfo authCardInfo, ICustomer customer, bool byCardRolling)
		{
			if (orderModel == null)
				throw new ArgumentNullException(nameof(orderModel));
			if (cardInfo == null && authCardInfo == null)
				throw new ArgumentException();

			var authCard = authCardInfo as AuthCard;
			if (authCard != null && authCard.User.PriceCategory != null)
			{
				var priceCategoryModel = ModelFactory.AllPriceCategories.PriceCategories[authCard.User.PriceCategory.Id];
				var assignWay = byCardRolling ? PriceCategoryAssignWay.ByCardRoll : PriceCategoryAssignWay.ByCardNumberInput;
				var customerId = customer?.Id;
				// The explicit comparison skips the call when the category already matches,
				// because AssignPriceCategory would return false for an unchanged category and end
				// the method here.
				if (orderModel.PriceCategory != priceCategoryModel && !AssignPriceCategory(orderModel, priceCategoryModel, assignWay, null, authCard, customerId))
					return false;
			}

			if (cardInfo == null)
				return true;

			var discountCardInfo = cardInfo as IDiscountCardInfo;
			if (discountCardInfo?.PriceCategory != null)
			{
				var priceCategoryModel = ModelFactory.AllPriceCategories.PriceCategories[discountCardInfo.PriceCategory.Id];
				var assignWay = byCardRolling ? PriceCategoryAssignWay.ByCardRoll : PriceCategoryAssignWay.ByCardNumberInput;
				var customerId = customer?.Id;
				return AssignPriceCategory(orderModel, priceCategoryModel, assignWay, discountCardInfo, null, customerId);
			}

			// Helpers return null after showing a message for an unusable card, so nulls are
			// dropped. An empty result means nothing applies.
			var discountItems = TryGetDiscountItemsByCard(orderModel, cardInfo, byCardRolling, customer).Where(item => item != null).ToArray();
			if (!discountItems.Any())
				return false;

			try
			{
				// Every item is attempted, and the result is true if at least one was added. An
				// exception from any item ends the loop with false, even when earlier items were
				// already added.
				return discountItems.Select(discountItem => ShouldApplySelectively(orderModel, discountItem) ? 
						AddDiscountToSelectedItems(orderModel, (ISimpleDiscountItem)discountItem, byCardRolling) : 
						AddDiscountItemImpl(orderModel.Builder, discountItem, byCardRolling)).
					Aggregate(false, (current, added) => current | added);
			}
			catch (SilentBrarovoException)
			{
				// The silent exception is raised when the user cancels the sum popup, so nothing
				// more is shown.
				return false;
			}
			catch (BrarovoException re)
			{
				MessageBox.ShowError(re.Message);
				return false;
			}
		}

		#region TryFindAndApplyDiscountOrPriceCategoryByCard helpers

		/// <summary>
		/// The interface checks run in this order, and the first match wins. Single-item helpers
		/// may yield null inside the sequence, and the caller filters it out. An unrecognised card
		/// type yields an empty sequence.
		/// </summary>
		private static IEnumerable<IDiscountItem> TryGetDiscountItemsByCard(IOrderModel orderModel, ICardInfo cardInfo, bool byCardRolling, ICustomer customer)
		{
			var discountCardInfo = cardInfo as IDiscountCardInfo;
			if (discountCardInfo != null)
				return TryGetDiscountItemByDiscountCard(orderModel, discountCardInfo, byCardRolling, customer).AsSequence();

			var luckyTicketCard = cardInfo as ILuckyTicketCard;
			if (luckyTicketCard != null)
				return TryGetDiscountItemByLuckyTicketCard(orderModel, luckyTicketCard).AsSequence();

			var braratroNetCard = cardInfo as IBraratroNetCard;
			if (braratroNetCard != null)
				return TryGetDiscountItemByBraratroNetCard(braratroNetCard).AsSequence();

			var braratroNetCardWithRms = cardInfo as IBraratroNetCardWithRmsDiscounts;
			if (braratroNetCardWithRms != null)
				return TryGetDiscountItemsByBraratroNetCardWithRmsDiscounts(orderModel, braratroNetCardWithRms);

			return Enumerable.Empty<IDiscountItem>();
		}

		private static IDiscountItem TryGetDiscountItemByLuckyTicketCard(IOrderModel orderModel, ILuckyTicketCard luckyTicketCard)
		{
			// The first not-deleted lucky ticket type is used. When none exists, the null type
			// makes the check below report the discount as not configured for this card number.
			var luckyTicketDiscount = Services.ServerEntities.GetAllNotDeleted<ILuckyTicketDiscountType>().FirstOrDefault();
			if (!CheckDiscountTypeByCardIsActive(orderModel, luckyTicketDiscount, luckyTicketCard.CardNumber))
				return null;

			return luckyTicketDiscount.CreateDiscountItem(DiscountSource.User, null, luckyTicketCard.CardNumber, luckyTicketCard.CardSecret, luckyTicketCard.DiscountPercent);
		}

		private static IDiscountItem TryGetDiscountItemByBraratroNetCard(IBraratroNetCard braratroNetCard)
		{
			return Services.Discounts.CreateDiscountItemForBraratroNetCard(braratroNetCard, DiscountSource.User);
		}

		/// <summary>
		/// Each created item is kept only if its type passes the active, section and service type
		/// checks. A failing item shows its own message.
		/// </summary>
		private static IEnumerable<IDiscountItem> TryGetDiscountItemsByBraratroNetCardWithRmsDiscounts(IOrderModel orderModel, IBraratroNetCardWithRmsDiscounts braratroNetCardWithRmsDiscounts)
		{
			return Services.Discounts.CreateDiscountItemsForBraratroNetCardWithRmsDiscounts(braratroNetCardWithRmsDiscounts)
				.Where(discount => CheckDiscountTypeByCardIsActive(orderModel, discount.Type, string.Empty));
		}

		/// <summary>
		/// Each failed check shows a message and returns null, checked in this order: card inactive
		/// (no type), type not a card type, typed number not allowed, then the shared activity
		/// checks.
		/// </summary>
		private static IDiscountItem TryGetDiscountItemByDiscountCard(IOrderModel orderModel, IDiscountCardInfo discountCardInfo, bool byCardRolling, ICustomer customer)
		{
			if (discountCardInfo.Type == null)
			{
				MessageBox.ShowOk(string.Format(Resources.DiscountCardLocalResources.CardIsInactive, discountCardInfo.Card), Resources.DiscountCardLocalResources.Card);
				return null;
			}

			if (!discountCardInfo.Type.IsCard)
			{
				MessageBox.ShowOk(string.Format(Resources.DiscountCardLocalResources.IsNotCardDiscountType, discountCardInfo.Type.Name), Resources.DiscountCardLocalResources.Card);
				return null;
			}

			if (!byCardRolling && !discountCardInfo.Type.CanApplyByCardNumber)
			{
				MessageBox.ShowOk(Resources.DiscountCardLocalResources.DiscountCannotBeAppliedByCardNumber, Resources.DiscountCardLocalResources.Discount, false);
				return null;
			}

			if (!CheckDiscountTypeByCardIsActive(orderModel, discountCardInfo.Type, discountCardInfo.Card))
				return null;

			return discountCardInfo.CreateDiscountItem(DiscountSource.User, null, customer?.Id);
		}

		/// <summary>
		/// Each check shows its own message and stops at the first failure. The order of checks is:
		/// type configured, type active, allowed in the order's restaurant section, allowed for the
		/// order's service type.
		/// </summary>
		private static bool CheckDiscountTypeByCardIsActive(IOrderModel orderModel, IBaseDiscountType discountType, string cardNumber)
		{
			if (discountType == null)
			{
				MessageBox.ShowOk(string.Format(Resources.DiscountCardLocalResources.DiscountWithCardNumberIsNotConfigured, cardNumber),
					Resources.DiscountCardLocalResources.Discount, false);
				return false;
			}

			if (!(discountType.IsActive()))
			{
				MessageBox.ShowOk(string.Format(Resources.DiscountCardLocalResources.DiscountWithNameIsInactive, discountType.PrintableName), Resources.DiscountCardLocalResources.Discount);
				return false;
			}

			var section = orderModel.Section.RestaurantSection;
			if (!discountType.CanApplyFor(section))
			{
				MessageBox.ShowOk(string.Format(Resources.DiscountCardLocalResources.DiscountWithNameIsInactiveAtSection, discountType.PrintableName, section.Name), Resources.DiscountCardLocalResources.Discount);
				return false;
			}

			var orderServiceType = orderModel.Builder.GetOrderServiceType();
			if (!discountType.CanApplyFor(orderServiceType))
			{
				MessageBox.ShowOk(string.Format(Resources.DiscountCardLocalResources.DiscountWithNameIsInactiveForOrderServiceType, discountType.PrintableName, orderServiceType.GetLocalizedFriendlyName()), Resources.DiscountCardLocalResources.Discount);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Builds the permission list and shows one check dialog, which returns null on refusal. A
		/// manually entered card item on an ICommonOrderBuilder needs all three card permissions. A
		/// rolled card, or any card removal, needs only the guest card permission. Non-card
		/// discounts need the general discount permission.
		/// </summary>
		public IAuthData CheckDiscountAuth(IDiscountItem discountItem, IBaseOrderBuilder orderBuilder, bool isDiscountRemoving, bool byCardRolling = false)
		{
			var needCheckForDishes = !isDiscountRemoving && !byCardRolling;
			var permissions = new List<Permission>();
			if (discountItem is ICardDiscountItem || discountItem is ILuckyTicketDiscountItem)
			{
				if (needCheckForDishes)
				{
					permissions.AddRange(new[] { Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD, Permission.CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER });
					if (orderBuilder is ICommonOrderBuilder)
						permissions.Add(Permission.CAN_BIND_GUEST_BY_CARD_NUMBER);
				}
				else
				{
					permissions.Add(Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD);
				}
			}
			else
			{
				permissions.Add(Permission.CAN_INCREASE_AND_DISCOUNT);
			}
			// Changing a bill cancelled without confirmation also needs the bill cancel
			// permission, but only if some included entry is itself in that state.
			if (orderBuilder.BillCancelledWithoutConfirmation && ServiceFactory.Instance.Orders.GetIncludedEntries(orderBuilder).Any(entry => entry.BillCancelledWithoutConfirmation()))
				permissions.Add(Permission.CAN_CANCEL_BILL);

			return MessageBox.ShowCheckPermissions(permissions, needCheckForDishes);
		}

		/// <summary>
		/// Rebuilds the item so it carries the authorising user's data, picking the creation path
		/// by type in this order: flyer, net type, lucky ticket, card, plain. Flyer and plain items
		/// are recreated with the User source, while the others keep the original source.
		/// </summary>
		private static IDiscountItem InitializeDiscount(IDiscountItem discountItem, IAuthData authData)
		{
			var flyerType = discountItem.Type as IFlyerDiscountType;
			if (flyerType != null)
			{
				// Asks for the number of flyers, passing 100 together with a message for exceeding
				// the maximum. A cancelled popup returns null and aborts with an error shown to
				// the user.
				var fliersCount = ViewManager.ShowGenericCountPopup(100,
					Resources.TableViewsLocalResources.MaxFlyersAmountViolationMessageTemplate,
					Resources.TableViewsLocalResources.FlyersAmountViewTitle);

				if (fliersCount == null)
					throw new BrarovoException(Resources.OrderScreenLocalResources.FliersCountNotSelected);

				return flyerType.CreateDiscountItem(DiscountSource.User, authData, fliersCount.Value);
			}

			var braratroNetType = discountItem.Type as IBraratroNetDiscountType;
			if (braratroNetType != null)
				return braratroNetType.CreateDiscountItem(discountItem.Source, authData, ((IBraratroNetDiscountItem)discountItem).Percent);

			var luckyTicketDiscountItem = discountItem as ILuckyTicketDiscountItem;
			if (luckyTicketDiscountItem != null)
				return ((ILuckyTicketDiscountType)luckyTicketDiscountItem.Type).CreateDiscountItem(discountItem.Source, authData, luckyTicketDiscountItem.CardNumber,
					luckyTicketDiscountItem.CardSecret, luckyTicketDiscountItem.DiscountPercent);

			var cardDiscountItem = discountItem as ICardDiscountItem;

			// Card items are rebuilt from their card and customer id. All other items are rebuilt
			// from their type alone.
			var discount = cardDiscountItem == null ? discountItem.Type.CreateDiscountItem(DiscountSource.User, authData) : cardDiscountItem.Card.CreateDiscountItem(discountItem.Source, authData, cardDiscountItem.CustomerId);
			var simpleDiscountItem = (discount as ISimpleDiscountItem);
			if (simpleDiscountItem == null)
				return discount;

			// Only simple items can carry a user-entered sum, and the popup may throw if cancelled
			// or left at zero.
			if (discountItem.Type.DiscountByFlexibleSum())
				simpleDiscountItem.SetSum(ShowMoneyPopupForDiscount(discountItem.Type.Name));

			return discount;
		}

		/// <summary>
		/// Cancelling throws the silent exception. Entering zero throws an exception whose message
		/// the caller shows. Any other value in the popup's range is returned.
		/// </summary>
		private static decimal ShowMoneyPopupForDiscount(string discountName, decimal defaultValue = 0m)
		{
			var sum = ViewManager.ShowMoneyPopup(string.Format(Resources.DiscountCardLocalResources.EnterDiscountSumFormat, discountName), 0m, 9999999999999999999m, defaultValue);
			if (sum == null)
				throw new SilentBrarovoException();

			if (sum.Value == 0)
				throw new BrarovoException(Resources.DiscountCardLocalResources.EnterDiscountSumError);

			return sum.Value;
		}

		/// <summary>
		/// Each assignment way needs its own permission. Manual assignment also checks the maximum
		/// discount, and typed card numbers need both card permissions.
		/// </summary>
		private static bool CheckPriceCategoryAssignPermission(PriceCategoryAssignWay assignWay)
		{
			switch (assignWay)
			{
				case PriceCategoryAssignWay.Manually:
					return MessageBox.ShowCheckPermission(Permission.CAN_INCREASE_AND_DISCOUNT,
							checkForMaxDiscount: true) != null;

				case PriceCategoryAssignWay.ByCardRoll:
					return MessageBox.ShowCheckPermission(Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD) != null;

				case PriceCategoryAssignWay.ByCardNumberInput:
					return MessageBox.ShowCheckPermissions(new[] {
						Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD,
						Permission.CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER}, true) != null;

				default:
					// An unknown enum value is a programming error, so it throws rather than
					// returning false.
					throw new ArgumentOutOfRangeException(nameof(assignWay), assignWay, "Invalid value of PriceCategoryAssignWay enum");
			}
		}
		
		#endregion
		
		/// <summary>
		/// Deleted or blacklisted customers are refused without asking. Otherwise the user is asked
		/// to confirm the customer's discount, or the customer's price category when the card has
		/// no discount type.
		/// </summary>
		public bool CanApplyCustomerDiscountOrPriceCategoryToOrder(ICustomer customer, IDiscountCardInfo discountCardInfo)
		{
			if (customer == null)
				throw new ArgumentNullException(nameof(customer));
			if (discountCardInfo == null)
				throw new ArgumentNullException(nameof(discountCardInfo));

			if (customer.IsDeleted || customer.InBlackList)
				return false;

			var messageResource = discountCardInfo.Type != null ? Resources.BrdLocalResources.ApplyCustomerRecommendedDiscountToOrderFormat : Resources.BrdLocalResources.ApplyCustomerRecommendedPriceCategoryToOrderFormat;
			var message = discountCardInfo.Type != null ? string.Format(messageResource, discountCardInfo.Type.Name, Environment.NewLine, customer.NameSurname()) : string.Format(messageResource, discountCardInfo.PriceCategory.Name, Environment.NewLine, customer.NameSurname());
			return MessageBox.ShowYesNo(message, Resources.BrdLocalResources.DiscountsAndIncreasesTitle);
		}
		
		/// <summary>
		/// No lookup is needed when the card is already known, the customer has no card number, or
		/// the customer has neither a card discount type nor a price category. In those cases the
		/// given card, possibly null, is returned. Otherwise the server must be reachable, and a
		/// card not found within the wait is reported and returned as null.
		/// </summary>
		public IDiscountCardInfo TryGetDiscountCard(CustomerWithDiscountCardInfo customerWithDiscountCardInfo)
		{
			if (customerWithDiscountCardInfo == null)
				throw new ArgumentNullException(nameof(customerWithDiscountCardInfo));

			var customer = customerWithDiscountCardInfo.Customer;
			var discountCardInfo = customerWithDiscountCardInfo.DiscountCard;
			if (discountCardInfo != null || customer.CardNumber.IsNullOrWhiteSpace() ||
				(customerWithDiscountCardInfo.CardDiscountType == null && customerWithDiscountCardInfo.PriceCategory == null))
			{
				return discountCardInfo;
			}

			if (!IsServerAvailable)
			{
				MessageBox.ShowError(string.Format(Resources.DiscountCardLocalResources.UnableToApplyDiscountOrPriceCategoryFormat, Resources.CommonUILocalResources.ConnectionServerError));
				return null;
			}

			discountCardInfo = TryGetDiscountCard(customer.CardNumber);
			if (discountCardInfo == null)
			{
				MessageBox.ShowError(string.Format(Resources.DiscountCardLocalResources.UnableToApplyDiscountOrPriceCategoryFormat, Resources.DiscountCardLocalResources.DiscountCardsNotUpdated));
			}

			return discountCardInfo;
		}

		/// <summary>
		/// Blocks behind a progress bar until the first matching card arrives. Already stored
		/// matches are emitted first, then cards from later change notifications. After 10 seconds
		/// the timer emits null, so the result is null when nothing matched by then.
		/// </summary>
		private static IDiscountCard TryGetDiscountCard(string customerCard)
		{
			if (customerCard == null)
				throw new ArgumentNullException(nameof(customerCard));

			var waitTimeout = TimeSpan.FromSeconds(10);
			// Cards are compared by DiscountCardSearcher.IsMatch against the customer's card
			// number, both for stored cards and for incoming changes.
			var isMatch = new Func<IDiscountCard, bool>(cardInfo => DiscountCardSearcher.IsMatch(cardInfo.Card, customerCard));
			IObservable<IDiscountCard> discountCardObservable =
				ServerEntityChanged<IDiscountCard>.Observable.Select(e => e.Entity).Where(isMatch)
					.StartWith(Services.ServerEntities.GetAllNotDeleted(isMatch));
			IObservable<IDiscountCard> timeoutObservable = Observable.Timer(waitTimeout).Select(_ => (IDiscountCard)null);
			return ViewManager.ExecuteWithProgressBar(
				() => Observable.Merge(discountCardObservable, timeoutObservable).First(),
				Resources.DiscountCardLocalResources.ApplyDiscountOrPriceCategory);
		}
	}
}
