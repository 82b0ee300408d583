/*
 * Adds and removes discounts on an order, limits simple discounts to selected order entries or to
 * one guest, assigns price categories, and turns a rolled or typed card into a discount or a price
 * category. Every change first goes through CheckDiscountAuth, which shows a permission dialog and
 * returns auth data or null. Null abandons the operation with false. A new discount goes from
 * AddDiscountItemImpl through InitializeDiscount, which may prompt for a flyer count or a sum, and
 * then to the discount service. The selected-items and guest variants reuse that path through
 * CreateDiscountItemOrGetExist and then rewrite the discount's applicable entries or guests. After
 * each successful change on an order whose bill was cancelled without confirmation, the confirmed
 * result sums are recalculated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.DiscountCards;
using Brarovo.Data;
using Brarovo.Data.Media;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.CardProcessor.Gateway;
using static IxteMex.Localization.Resources.DiscountCardLocalResources;
using static IxteMex.Localization.Resources.CommonUILocalResources;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.CashServer.Services.Data.LuckyTickets;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Discount;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PriceCategories;
using Brarovo.Deployment;

/// <summary>
/// Note:
/// Use IxteMex.Controllers.Interfaces interfaces only
/// </summary>
namespace IxteMex.Controllers
{
	/// <summary>
	/// A declined permission or a failed check is reported as false or null with the message
	/// already shown. Null arguments throw, and popup exceptions from InitializeDiscount reach
	/// callers that do not catch them.
	/// </summary>
	internal sealed class DiscountOperationsController : OperationsController, IDiscountOperationsController
	{
	    #region Discount methods

		/// <summary>
		/// The stored discount is a new item that InitializeDiscount builds with the auth data, not
		/// the discountItem passed in. fireEvent goes to the discount service, and
		/// CreateDiscountItemOrGetExist passes false.
		/// </summary>
		public bool AddDiscountItemImpl(IBaseOrderBuilder orderBuilder, IDiscountItem discountItem, bool byCardRolling, bool fireEvent = true)
		{
		    if (orderBuilder == null)
		    {
                throw new ArgumentNullException(nameof(orderBuilder));
		    }

		    if (discountItem == null)
		    {
		        throw new ArgumentNullException(nameof(discountItem));
		    }

		    // An equal item already on the order returns false before any permission dialog, so
		    // duplicates are never added.
		    if (orderBuilder.Discounts.Items.Contains(discountItem))
		    {
		        return false;
		    }

            // byCardRolling decides whether the permission check is atomic, and isDiscountRemoving
            // is false because this adds a discount.
            var authData = CheckDiscountAuth(discountItem, orderBuilder, false, byCardRolling);
            if (authData == null)
            {
                return false;
            }

            // This may show a flyer-count or sum popup and throw BrarovoException or
            // SilentBrarovoException, which propagate to the caller.
            var discount = InitializeDiscount(discountItem, authData);

            Services.Discounts.AddOrderDiscountItemIfNotExists(orderBuilder, discount, fireEvent);

            var cardDiscountType = discountItem.Type as ICardDiscountType;

		    if (cardDiscountType != null)
		    {
                // The minimum sum is only a warning and the discount stays applied. With
                // MinOrderSum 500 and a full sum of 300, the warning is shown and the method still
                // returns true.
                var minOrderSum = cardDiscountType.MinOrderSum;
                if (minOrderSum.HasValue && minOrderSum.Value > Services.Orders.GetFullSum(orderBuilder))
                {
                    MessageBox.ShowWarning(string.Format(MinOrderSumRestrictionWarning, minOrderSum.Value.MoneyToString()));
                }
            }

            // Confirmed result sums on such orders depend on the discounts, so every successful
            // change in this class ends with this recalculation.
            if (orderBuilder.BillCancelledWithoutConfirmation)
            {
                Services.Orders.RecalculateConfirmedResultSums(orderBuilder);
            }

            return true;
		}

		public bool RemoveDiscountItemImpl(IBaseOrderBuilder orderBuilder, IDiscountItem removedItem)
		{
			if (orderBuilder == null)
			{
                throw new ArgumentNullException(nameof(orderBuilder));
			}

			if (removedItem == null)
			{
                throw new ArgumentNullException(nameof(removedItem));
			}

            // Passing isDiscountRemoving true makes the permission check non-atomic and asks for
            // no number-input permissions for card discounts.
            var authData = CheckDiscountAuth(removedItem, orderBuilder, true);
		    if (authData == null)
		    {
		        return false;
		    }
            // The user from the auth data is handed to the service together with the removed item.
            Services.Discounts.RemoveOrderDiscountItem(orderBuilder, removedItem, authData.User);

		    if (orderBuilder.BillCancelledWithoutConfirmation)
		    {
		        Services.Orders.RecalculateConfirmedResultSums(orderBuilder);
		    }

		    return true;
		}

	    /// <summary>
	    /// Returns true only when the discount type supports selective application and at least one
	    /// order item is selected; otherwise the discount applies to the whole order.
	    /// </summary>
	    public bool ShouldApplySelectively(IOrderModel order, IDiscountItem discountItem)
	    {
	        if (order == null)
	        {
	            throw new ArgumentNullException(nameof(order));
	        }

	        if (discountItem == null)
	        {
	            throw new ArgumentNullException(nameof(discountItem));
	        }

	        if (!discountItem.Type.CanApplySelectively())
	        {
	            return false;
	        }

	        var selectedItems = order.GetSelectedOrderItems();
	        return selectedItems.Any();
	    }

        public bool AddDiscountToSelectedItems(IOrderModel order, ISimpleDiscountItem discountItem, bool byCardRolling)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (discountItem == null)
            {
                throw new ArgumentNullException(nameof(discountItem));
            }

            // Returns null when the permission is declined, and then nothing is changed.
            var discount = CreateDiscountItemOrGetExist(order, discountItem, byCardRolling);
            if (discount == null)
            {
                return false;
            }

            var selectedItems = order.GetSelectedOrderItems().ToList();

            // Null applicable entries are treated as empty, so the first selective application
            // starts from the selected items alone.
            var applicableEntryIds = (discount.ApplicableEntryIds ?? Enumerable.Empty<KeyValuePair<Guid, decimal>>()).ToArray();
            // Union compares whole key/value pairs, so a selected entry already listed with the
            // same value is not added twice.
            Services.Discounts.UpdateApplicableEntries(order.Builder, discount, applicableEntryIds.Union(discount.GetWithUserSum(selectedItems)));

            if (order.Builder.BillCancelledWithoutConfirmation)
            {
                Services.Orders.RecalculateConfirmedResultSums(order.Builder);
            }

	        return true;
        }

	    public bool AddDiscountToGuest(IOrderModel order, Guid guestId, ISimpleDiscountItem discountItem, bool byCardRolling)
	    {
	        if (order == null)
	        {
	            throw new ArgumentNullException(nameof(order));
	        }

	        if (discountItem == null)
	        {
	            throw new ArgumentNullException(nameof(discountItem));
	        }

	        // For an existing flexible-sum discount, this step prompts for a new sum, and the
	        // guest is then paired with that UserSum.
	        var discount = CreateDiscountItemOrGetExist(order, discountItem, byCardRolling);

	        if (discount == null)
	        {
	            return false;
	        }

	        var applicableGuestIds = (discount.ApplicableGuestIds ?? Enumerable.Empty<KeyValuePair<Guid, decimal>>()).ToArray();
	        // The guest id is paired with the discount's current UserSum and added to the existing
	        // guest list.
	        Services.Discounts.UpdateApplicableGuests(order.Builder, discount, applicableGuestIds.ContinueWith(new KeyValuePair<Guid, decimal>(guestId, discount.UserSum)));

	        if (order.Builder.BillCancelledWithoutConfirmation)
	        {
	            Services.Orders.RecalculateConfirmedResultSums(order.Builder);
	        }

	        return true;
	    }

	    /// <summary>
	    /// Looks up an equal discount on the order. If there is none, it adds one through
	    /// AddDiscountItemImpl without firing the event. If one exists, it asks for permission
	    /// again. It returns null when either step is declined.
	    /// </summary>
	    private ISimpleDiscountItem CreateDiscountItemOrGetExist(IOrderModel order, ISimpleDiscountItem discountItem, bool byCardRolling)
	    {
	        // SingleOrDefault would throw on two equal items, but the Contains check in
	        // AddDiscountItemImpl keeps at most one.
	        var existingDiscount = (ISimpleDiscountItem)order.Builder.Discounts.Items.SingleOrDefault(x => x.Equals(discountItem));

	        var createdNew = existingDiscount == null;
	        if (createdNew)
	        {
	            if (!AddDiscountItemImpl(order.Builder, discountItem, byCardRolling, false))
	            {
	                return null;
	            }

	            // The item must be read back from the order because InitializeDiscount stored a
	            // different instance. Single relies on that instance being equal to discountItem.
	            existingDiscount = (ISimpleDiscountItem)order.Builder.Discounts.Items.Single(x => x.Equals(discountItem));
	        }
	        else if (CheckDiscountAuth(existingDiscount, order.Builder, false, byCardRolling) == null)
	        {
	            return null;
	        }

	        // A new flexible-sum discount already got its sum from InitializeDiscount, so only an
	        // existing one is prompted again, with its last discount as the default.
	        if (!createdNew && existingDiscount.Type.DiscountByFlexibleSum())
	        {
	            // Cancelling the popup throws SilentBrarovoException and a zero sum throws
	            // BrarovoException, so this method can exit with an exception instead of null.
	            existingDiscount.SetSum(ShowMoneyPopupForDiscount(existingDiscount.Type.Name, existingDiscount.GetLastDiscount()));
	        }

	        return existingDiscount;
        }

        public bool RemoveDiscountForSelectedItems(IOrderModel order, ISimpleDiscountItem discountItem)
	    {
	        if (order == null)
	        {
	            throw new ArgumentNullException(nameof(order));
	        }

	        if (discountItem == null)
	        {
	            throw new ArgumentNullException(nameof(discountItem));
	        }

	        // A discount that was never applied to selected entries has no list to shrink, so this
	        // is treated as a caller error.
	        if (discountItem.ApplicableEntryIds == null)
	        {
	            throw new ArgumentException(@"Discount hasn't applicable items.", nameof(discountItem));
	        }

	        // Selected ids go into a hash set so the filter below does one lookup per applicable
	        // entry.
	        var selectedOderItems = order.GetSelectedOrderItems().ToHashSet(GuidComparer.Default);
	        // With applicable entries A, B and C and with A and B selected, only C remains and the
	        // list is updated. Selecting all three leaves nothing, and the whole discount is
	        // removed.
	        var restApplicableEntryIds = discountItem.ApplicableEntryIds.Where(x => !selectedOderItems.Contains(x.Key)).ToList();

	        if (restApplicableEntryIds.Count == 0)
	        {
                // RemoveDiscountItemImpl runs its own permission check, so none is asked for here.
                return RemoveDiscountItemImpl(order.Builder, discountItem);
            }

	        var authData = CheckDiscountAuth(discountItem, order.Builder, true);
	        if (authData == null)
	        {
	            return false;
	        }

	        Services.Discounts.UpdateApplicableEntries(order.Builder, discountItem, restApplicableEntryIds);

	        if (order.Builder.BillCancelledWithoutConfirmation)
	        {
	            Services.Orders.RecalculateConfirmedResultSums(order.Builder);
	        }

	        return true;
	    }

	    public bool RemoveDiscountForGuest(IOrderModel order, Guid guestId, ISimpleDiscountItem discountItem)
	    {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (discountItem == null)
            {
                throw new ArgumentNullException(nameof(discountItem));
            }

            if (discountItem.ApplicableGuestIds == null)
            {
                throw new ArgumentException(@"Discount hasn't applicable items.", nameof(discountItem));
            }

            // Every pair for this guest is dropped, and if no guests remain the whole discount is
            // removed below.
            var restApplicableGuestIds = discountItem.ApplicableGuestIds.Where(x => x.Key != guestId).ToList();

            if (restApplicableGuestIds.Count == 0)
            {
                return RemoveDiscountItemImpl(order.Builder, discountItem);
            }

            var authData = CheckDiscountAuth(discountItem, order.Builder, true);
            if (authData == null)
            {
                return false;
            }

            Services.Discounts.UpdateApplicableGuests(order.Builder, discountItem, restApplicableGuestIds);

            if (order.Builder.BillCancelledWithoutConfirmation)
            {
                Services.Orders.RecalculateConfirmedResultSums(order.Builder);
            }
	        
	        return true;
        }

	    /// <summary>
	    /// Returns false without change when the category is already set, when manual assignment is
	    /// disabled for it, or when the permission is declined.
	    /// </summary>
	    public bool AssignPriceCategory(IOrderModel order, IPriceCategoryModel priceCategoryModel,
            PriceCategoryAssignWay assignWay, IDiscountCardInfo discountCard, AuthCard authCard, Guid? customerId)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (priceCategoryModel == null)
            {
                throw new ArgumentNullException(nameof(priceCategoryModel));
            }

            // Interfaces cannot overload ==, so this compares references, and the same model
            // instance counts as already assigned.
            if (order.PriceCategory == priceCategoryModel)
            {
                return false;
            }

            // A category that cannot be assigned manually only shows a message, and no permission
            // dialog is shown.
            if (assignWay == PriceCategoryAssignWay.Manually && !priceCategoryModel.AssignableManually)
            {
                MessageBox.ShowOk(
                    string.Format(PriceCategoryManuallyAssignDisableMessageTemplate, priceCategoryModel.Name),
                    PriceCategories);
                return false;
            }

            if (!CheckPriceCategoryAssignPermission(assignWay))
            {
                return false;
            }

            order.PriceCategory = priceCategoryModel;
            // The service gets an applied price category built from the client category together
            // with the card, auth card and customer that led to it.
            Services.Orders.AssignPriceCategory(order.Builder, Services.DataFactory.GetAppliedPriceCategory(
                priceCategoryModel.ClientPriceCategory, discountCard, authCard, customerId));

            return true;
        }

		/// <summary>
		/// Works on the discount inside the model's applied item and throws
		/// InvalidOperationException when the model has none.
		/// </summary>
		public void RemoveDiscountItem(IBaseOrderBuilder orderBuilder, IDiscountItemModel removingItem)
		{
            if (orderBuilder == null)
            {
                throw new ArgumentNullException(nameof(orderBuilder));
            }

		    if (removingItem == null)
		    {
		        throw new ArgumentNullException(nameof(removingItem));
		    }

            if (removingItem.AppliedDiscountItem == null)
            {
                throw new InvalidOperationException();
            }

            Log.InfoFormat("Discount item {0} to be deleted. Trying to delete.", removingItem.AppliedDiscountItem.Discount.Type.Name);
            RemoveDiscountItemImpl(orderBuilder, removingItem.AppliedDiscountItem.Discount);
            Log.InfoFormat("Discount item {0} was deleted.", removingItem.AppliedDiscountItem.Discount.Type.Name);
		}

        /// <summary>
        /// Runs in two phases: the price category of the auth card's user first, then the card
        /// itself. At least one of the two cards must be given.
        /// </summary>
        public bool TryFindAndApplyDiscountOrPriceCategoryByCard(IOrderModel orderModel, ICardInfo cardInfo, ICardInfo authCardInfo, ICustomer customer, bool byCardRolling)
        {
            if (orderModel == null)
            {
                throw new ArgumentNullException(nameof(orderModel));
            }

            if (cardInfo == null && authCardInfo == null)
            {
                throw new ArgumentException();
            }

            // When an auth card's user has a price category, it is assigned unless it is already
            // set. A failed assignment stops the whole method with false before the card is looked
            // at.
            if (authCardInfo is AuthCard authCard && authCard.User.PriceCategory != null)
            {
                var priceCategoryModel = ModelFactory.AllPriceCategories.PriceCategories[authCard.User.PriceCategory.Id];
                var priceCategoryAssignWay = byCardRolling ? PriceCategoryAssignWay.ByCardRoll : PriceCategoryAssignWay.ByCardNumberInput;
                var customerId = customer?.Id;

                if (orderModel.PriceCategory != priceCategoryModel && !AssignPriceCategory(orderModel, priceCategoryModel, priceCategoryAssignWay, discountCard: null, authCard: authCard, customerId: customerId))
                {
                    return false;
                }
            }

            // With only an auth card, the result is true after the first phase even when its user
            // had no price category.
            if (cardInfo == null)
            {
                return true;
            }

            // A discount card that carries a price category assigns it and returns, so its
            // discount is not applied in that case.
            var discountCardInfo = cardInfo as IDiscountCardInfo;
            if (discountCardInfo?.PriceCategory != null)
            {
                var priceCategoryModel = ModelFactory.AllPriceCategories.PriceCategories[discountCardInfo.PriceCategory.Id];
                var priceCategoryAssignWay = byCardRolling ? PriceCategoryAssignWay.ByCardRoll : PriceCategoryAssignWay.ByCardNumberInput;
                var customerId = customer?.Id;

                return AssignPriceCategory(orderModel, priceCategoryModel, priceCategoryAssignWay, discountCardInfo, null, customerId);
            }

            // Nulls come from failed checks that already showed their message, and no remaining
            // items means false.
            var discountItems = TryGetDiscountItemsByCard(orderModel, cardInfo, byCardRolling, customer)
                .Where(item => item != null)
                .ToArray();
            if (!discountItems.Any())
            {
                return false;
            }

            try
            {
                // Every item is tried; the result is true if any one of them was added. A
                // BrarovoException stops the rest and reports false.
                return discountItems
                    .Select(discountItem => ShouldApplySelectively(orderModel, discountItem)
                        ? AddDiscountToSelectedItems(orderModel, (ISimpleDiscountItem)discountItem, byCardRolling)
                        : AddDiscountItemImpl(orderModel.Builder, discountItem, byCardRolling))
                    .Aggregate(false, (current, added) => current || added);
            }
            catch (SilentBrarovoException)
            {
                // A cancelled sum popup ends here with false and no message.
                return false;
            }
            catch (BrarovoException exception)
            {
                // Other BrarovoExceptions, such as a zero sum or an unselected flyer count, are
                // shown to the user before returning false.
                MessageBox.ShowError(exception.Message);
                return false;
            }
        }

        /// <summary>
        /// Dispatches on the card kind and wraps the single, possibly null, item as a sequence. Any
        /// other card kind gives an empty sequence.
        /// </summary>
        private static IEnumerable<IDiscountItem> TryGetDiscountItemsByCard(IOrderModel orderModel, ICardInfo cardInfo, bool byCardRolling, ICustomer customer)
        {
            if (cardInfo is IDiscountCardInfo discountCardInfo)
            {
                return TryGetDiscountItemByDiscountCard(orderModel, discountCardInfo, byCardRolling, customer).AsSequence();
            }

            if (cardInfo is ILuckyTicketCard luckyTicketCard)
            {
                return TryGetDiscountItemByLuckyTicketCard(orderModel, luckyTicketCard).AsSequence();
            }

            return Enumerable.Empty<IDiscountItem>();
        }

        private static IDiscountItem TryGetDiscountItemByLuckyTicketCard(IOrderModel orderModel, ILuckyTicketCard luckyTicketCard)
        {
            // Takes the first lucky ticket type that is not deleted. Null when none exists, which
            // the check below reports as not configured.
            var luckyTicketType = Services.ServerEntities.GetAllNotDeleted<ILuckyTicketDiscountType>().FirstOrDefault();
            if (!CheckDiscountTypeByCardIsActive(orderModel, luckyTicketType, luckyTicketCard.CardNumber))
            {
                return null;
            }

            // Card number, secret and percent come from the scanned ticket, and no auth data is
            // attached yet; InitializeDiscount adds it later.
            return luckyTicketType.CreateDiscountItem(DiscountSource.User, null, luckyTicketCard.CardNumber, luckyTicketCard.CardSecret, luckyTicketCard.DiscountPercent);
        }

        /// <summary>
        /// Each failed check shows its own message and returns null, and the checks stop at the
        /// first failure.
        /// </summary>
        [AllowNull]
        private static IDiscountItem TryGetDiscountItemByDiscountCard(IOrderModel orderModel, IDiscountCardInfo discountCardInfo, bool byCardRolling, ICustomer customer)
        {
            if (discountCardInfo.Type == null)
            {
                MessageBox.ShowOk(string.Format(CardIsInactive, discountCardInfo.Card), DiscountCardLocalResources.Card);
                return null;
            }

            if (!discountCardInfo.Type.IsCard)
            {
                MessageBox.ShowOk(string.Format(IsNotCardDiscountType, discountCardInfo.Type.Name), DiscountCardLocalResources.Card);
                return null;
            }

            // A typed card number is accepted only when the type allows it, and rolled cards skip
            // this check.
            if (!byCardRolling && !discountCardInfo.Type.CanApplyByCardNumber)
            {
                MessageBox.ShowOk(DiscountCannotBeAppliedByCardNumber, DiscountCardLocalResources.Discount);
                return null;
            }

            if (!CheckDiscountTypeByCardIsActive(orderModel, discountCardInfo.Type, discountCardInfo.Card))
            {
                return null;
            }

            return discountCardInfo.CreateDiscountItem(DiscountSource.User, null, customer?.Id);
        }

        /// <summary>
        /// Checks in order that the type is configured, that it is active, that it is allowed in
        /// the order's restaurant section and that it is allowed for the order's service type. The
        /// first failure shows a message naming the card or type and returns false.
        /// </summary>
        private static bool CheckDiscountTypeByCardIsActive(IOrderModel orderModel, IBaseDiscountType discountType, string cardNumber)
        {
            if (discountType == null)
            {
                MessageBox.ShowOk(string.Format(DiscountWithCardNumberIsNotConfigured, cardNumber), DiscountCardLocalResources.Discount);
                return false;
            }

            if (!discountType.IsActive())
            {
                MessageBox.ShowOk(string.Format(DiscountWithNameIsInactive, discountType.PrintableName), DiscountCardLocalResources.Discount);
                return false;
            }

            var section = orderModel.Section.RestaurantSection;
            if (!discountType.CanApplyFor(section))
            {
                MessageBox.ShowOk(string.Format(DiscountWithNameIsInactiveAtSection, discountType.PrintableName, section.Name), DiscountCardLocalResources.Discount);
                return false;
            }

            var orderServiceType = orderModel.Builder.GetOrderServiceType();
            if (!discountType.CanApplyFor(orderServiceType))
            {
                MessageBox.ShowOk(string.Format(DiscountWithNameIsInactiveForOrderServiceType, discountType.PrintableName, orderServiceType.GetLocalizedFriendlyName()), DiscountCardLocalResources.Discount);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the permission list and check mode for the operation, then returns the dialog's
        /// auth data, or null when it is declined.
        /// </summary>
        public IAuthData CheckDiscountAuth(IDiscountItem discountItem, IBaseOrderBuilder orderBuilder, bool isDiscountRemoving, bool byCardRolling = false, bool isDynamicDiscount = false)
        {
            // The check is atomic only for adding without a card roll, and that flag is passed to
            // the permission dialog.
            var isAtomicOperation = !isDiscountRemoving && !byCardRolling;

            var requestedPermissions = new List<Permission>();
            var checkMode = PermissionsCheckMode.All;

            // Card and lucky ticket discounts use All mode. Adding by typed number on a common
            // order builder requires three permissions, while rolling or removing requires only
            // the guest card permission.
            if (discountItem is ICardDiscountItem || discountItem is ILuckyTicketDiscountItem) // Card discount or lucky ticket
            {
                if (isAtomicOperation)
                {
                    requestedPermissions.AddRange(new[]{Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD,
                                                        Permission.CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER});

                    if (orderBuilder is ICommonOrderBuilder)
                    {
                        requestedPermissions.Add(Permission.CAN_BIND_GUEST_BY_CARD_NUMBER);
                    }
                }
                else
                {
                    requestedPermissions.Add(Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD);
                }
            }
            else //Simple discount item
            {
                // Simple discounts need any one of the listed permissions.
                checkMode = PermissionsCheckMode.Any;

                requestedPermissions.Add(Permission.CAN_INCREASE_AND_DISCOUNT_NON_CRITICAL);
                requestedPermissions.Add(Permission.CAN_INCREASE_AND_DISCOUNT);

                var discount = discountItem as ISimpleDiscountItem;
                var cardDiscount = discount?.CardDiscountType;

                // && binds tighter than ||, so the second half is a null item with
                // isDynamicDiscount set. Either case leaves only CAN_INCREASE_AND_DISCOUNT in the
                // list.
                if ((cardDiscount?.DiscountByFlexibleSum() ?? false) || discountItem == null && isDynamicDiscount)
                {
                    requestedPermissions.Remove(Permission.CAN_INCREASE_AND_DISCOUNT_NON_CRITICAL);
                }
            }

            // When an included entry's bill was cancelled without confirmation, CAN_CANCEL_BILL
            // joins the same list and is checked in the same mode as the others.
            if (orderBuilder.BillCancelledWithoutConfirmation)
            {
                var isDishToBeCanceled = ServiceFactory.Instance.Orders.GetIncludedEntries(orderBuilder)
                    .Any(entry => entry.BillCancelledWithoutConfirmation());
                if (isDishToBeCanceled)
                {
                    requestedPermissions.Add(Permission.CAN_CANCEL_BILL);
                }
            }

            var authData = MessageBox.ShowCheckPermissions(requestedPermissions, isAtomicOperation, checkMode);
            return authData;
        }

        /// <summary>
        /// Builds the discount that is actually stored, carrying the auth data. Flyer, lucky ticket
        /// and card discounts each have their own factory, and simple flexible-sum discounts prompt
        /// for their sum.
        /// </summary>
        private static IDiscountItem InitializeDiscount(IDiscountItem discountItem, IAuthData authData)
	    {
	        if (discountItem.Type is IFlyerDiscountType flyerItemDiscountType)
	        {
	            // The 100 is passed along with the message template for exceeding the maximum
	            // flyer amount, and a null result means the popup was left without a count.
	            int? amount = ViewManager.ShowGenericCountPopup(100, TableViewsLocalResources.MaxFlyersAmountViolationMessageTemplate, TableViewsLocalResources.FlyersAmountViewTitle);
	            if (!amount.HasValue)
	            {
	                throw new BrarovoException(OrderScreenLocalResources.FliersCountNotSelected);
	            }

                return flyerItemDiscountType.CreateDiscountItem(DiscountSource.User, authData, amount.Value);
	        }

	        if (discountItem is ILuckyTicketDiscountItem luckyTicketDiscountItem)
	        {
                //For lucky ticket discount create discount item with specific card info.
                return ((ILuckyTicketDiscountType)luckyTicketDiscountItem.Type).CreateDiscountItem(discountItem.Source, authData, luckyTicketDiscountItem.CardNumber, luckyTicketDiscountItem.CardSecret, luckyTicketDiscountItem.DiscountPercent);
            }

            // Card items are rebuilt from their card with their original source and customer, and
            // other items are rebuilt from their type with source User.
            var cardDiscountItem = discountItem as ICardDiscountItem;
	        var abstractDiscountItem = cardDiscountItem == null
                ? discountItem.Type.CreateDiscountItem(DiscountSource.User, authData)
                : cardDiscountItem.Card.CreateDiscountItem(discountItem.Source, authData, cardDiscountItem.CustomerId);

            // Only simple discount items can hold a sum, so any other kind is returned as built.
            if (!(abstractDiscountItem is ISimpleDiscountItem simpleDiscountItem))
            {
                return abstractDiscountItem;
            }

            if (discountItem.Type.DiscountByFlexibleSum())
            {
                // A newly added flexible-sum discount prompts with the default of 0.
                simpleDiscountItem.SetSum(ShowMoneyPopupForDiscount(discountItem.Type.Name));
            }

            return abstractDiscountItem;
	    }

	    /// <summary>
	    /// Returns the entered sum. It throws SilentBrarovoException on cancel and BrarovoException
	    /// on zero, so the popup never yields zero to callers.
	    /// </summary>
	    private static decimal ShowMoneyPopupForDiscount(string discountName, decimal defaultValue = 0m)
	    {
            var sum = ViewManager.ShowMoneyPopup(string.Format(EnterDiscountSumFormat, discountName), minValue: 0m, defaultValue: defaultValue);
            if (!sum.HasValue)
            {
                // Cancelling is silent; callers that catch SilentBrarovoException return false
                // without a message.
                throw new SilentBrarovoException();
            }

            if (sum.Value == 0m)
            {
                throw new BrarovoException(EnterDiscountSumError);
            }

            return sum.Value;
	    }

        /// <summary>
        /// Manual assignment needs CAN_INCREASE_AND_DISCOUNT. A card roll needs the guest card
        /// permission, and typed number input needs both card permissions, with the check flagged
        /// non-atomic.
        /// </summary>
        private static bool CheckPriceCategoryAssignPermission(PriceCategoryAssignWay assignWay)
        {
            switch (assignWay)
            {
                case PriceCategoryAssignWay.Manually:
                    return MessageBox.ShowCheckPermission(Permission.CAN_INCREASE_AND_DISCOUNT) != null;
                case PriceCategoryAssignWay.ByCardRoll:
                    return MessageBox.ShowCheckPermission(Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD, false) != null;
                case PriceCategoryAssignWay.ByCardNumberInput:
                    return MessageBox.ShowCheckPermissions(new[] {
                        Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD,  
                        Permission.CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER}, false) != null;
                default:
                    // Only the three assign ways are handled, and any other value throws.
                    throw new ArgumentOutOfRangeException(nameof(assignWay), assignWay,
                        "Invalid value of PriceCategoryAssignWay enum");
            }
        }

        #endregion

        /// <summary>
        /// Deleted or blacklisted customers give false without a prompt. Otherwise the user
        /// confirms a yes/no question naming the card's discount type, or its price category when
        /// the card has no type.
        /// </summary>
        public bool CanApplyCustomerDiscountOrPriceCategoryToOrder(ICustomer customer, IDiscountCardInfo discountCardInfo)
        {
            if (customer == null)
            {
                throw new ArgumentNullException(nameof(customer));
            }

            if (discountCardInfo == null)
            {
                throw new ArgumentNullException(nameof(discountCardInfo));
            }

            if (customer.IsDeleted || customer.InBlackList)
            {
                return false;
            }

            // ReSharper disable once ConditionIsAlwaysTrueOrFalse
            // Compiler doesn't know about cross-assembly AllowNull attribute
            var text = discountCardInfo.Type != null
                ? string.Format(BrdLocalResources.ApplyCustomerRecommendedDiscountToOrderFormat, discountCardInfo.Type.Name, Environment.NewLine, customer.NameSurname())
                : string.Format(BrdLocalResources.ApplyCustomerRecommendedPriceCategoryToOrderFormat, discountCardInfo.PriceCategory.Name, Environment.NewLine, customer.NameSurname());

            return MessageBox.ShowYesNo(text, BrdLocalResources.DiscountsAndIncreasesTitle);
        }

        public IDiscountCardInfo TryGetDiscountCard(CustomerWithDiscountCardInfo customerWithDiscountCardInfo)
        {
            if (customerWithDiscountCardInfo == null)
            {
                throw new ArgumentNullException(nameof(customerWithDiscountCardInfo));
            }

            var customer = customerWithDiscountCardInfo.Customer;
            var discountCardInfo = customerWithDiscountCardInfo.DiscountCard;

            // The existing card is returned as is when it is already known, when the customer has
            // no card number, or when there is neither a discount type nor a price category to
            // apply, so the result can be null.
            if (discountCardInfo != null || customer.CardNumber.IsNullOrWhiteSpace() ||
                customerWithDiscountCardInfo.CardDiscountType == null && customerWithDiscountCardInfo.PriceCategory == null)
            {
                return discountCardInfo;
            }

            // The lookup below depends on server entity updates, so without a server connection it
            // shows an error and returns null.
            if (!IsServerAvailable)
            {
                MessageBox.ShowError(
                    string.Format(UnableToApplyDiscountOrPriceCategoryFormat, ConnectionServerError));
                return null;
            }

            // This may block for up to ten seconds behind a progress bar.
            discountCardInfo = TryGetDiscountCard(customer.CardNumber);
            if (discountCardInfo == null)
            {
                MessageBox.ShowError(string.Format(UnableToApplyDiscountOrPriceCategoryFormat, DiscountCardsNotUpdated));
            }

            return discountCardInfo;
        }

        [AllowNull]
        private static IDiscountCard TryGetDiscountCard(string customerCard)
        {
            if (customerCard == null)
            {
                throw new ArgumentNullException(nameof(customerCard));
            }

            // Cards are matched to the customer's number through DiscountCardSearcher.IsMatch,
            // both in the initial scan and in live updates.
            var timeSpan = TimeSpan.FromSeconds(10.0);
            Func<IDiscountCard, bool> isCardExist = cardInfo => DiscountCardSearcher.IsMatch(cardInfo.Card, customerCard);

            // StartWith emits the cards already known before any live change, so a known card
            // returns at once, and a card that arrives later through an entity change is picked
            // up.
            var discountCardObservable = ServerEntityChanged<IDiscountCard>.Observable.Select(e => e.Entity).Where(isCardExist).StartWith(Services.ServerEntities.GetAllNotDeleted(isCardExist));
            // After ten seconds this emits a single null, which becomes the result when no
            // matching card has appeared.
            var timeoutObservable = Observable.Timer(timeSpan).Select(_ => (IDiscountCard)null);
            // Merge lets whichever comes first win, and the blocking First returns that single
            // value while the progress bar is shown.
            return ViewManager.ExecuteWithProgressBar(() => discountCardObservable.Merge(timeoutObservable).First(), DiscountCardLocalResources.ApplyDiscountOrPriceCategory);
        }
    }
}
