/*
 * Static precondition checks that the edit session writer runs before it changes an order. They
 * cover user permissions and roles, numeric ranges for modifier amounts, prices and discount sums,
 * SQL datetime bounds, discount type rules, order, table and user state, and cash register
 * capabilities. Each check either returns normally or throws a permission, constraint, entity-use
 * or argument exception, so callers run it before they mutate anything. CreateModifier combines
 * several of them: it resolves the fixed binding, checks the total amount and the stop list, and
 * only then fills in the new entry. CheckUniquePredefinedId is the only instance method; it reads
 * the session context's used predefined ids.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common;
using Brarovo.Framework.Logging;
using Brarovo.Framework.Util.Extensions;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V8.Editors {        
	using PermissionsCheckMode = Brarovo.CashServer.Services.PermissionsCheckMode;
	internal sealed partial class EditSessionWriter : IDisposable {
		#region Permissions

		/// <summary>
		/// The exception carries the permission codes and local names as two arrays in the same
		/// order as the permissions argument, and the message names every listed permission
		/// whichever mode failed.
		/// </summary>
		internal static void CheckPermission(IUser user, PermissionsCheckMode checkMode, string actionPermissionsNeededFor, params Permission[] permissions) {
			// With All every listed permission is required, with Any any one; the message reflects
			// the mode used.
			if (!user.Allowed(checkMode, permissions)) {
				throw new PermissionDeniedException(
					string.Format("Access denied. User {0} ({1}) must have {2} of {3} permissions to {4}.", user.Name, user.Id,
					              checkMode == PermissionsCheckMode.All ? "all" : "any",
					              string.Join(", ", permissions.Select(p => p.LocalName)), actionPermissionsNeededFor),
					permissions.Select(p => p.Code).ToArray(),
					permissions.Select(p => p.LocalName).ToArray());
			}
		}

		/// <summary>
		/// The action description is the runtime type names of the actions joined by ", ", so
		/// actions of types named X and Y produce "X, Y".
		/// </summary>
		private static void CheckPermission(IUser user, Permission permission, IEnumerable<IEditActionBase> actions) {
			CheckPermission(user, permission, string.Join(", ", actions.Select(a => a.GetType().Name).ToArray()));
		}

		/// <summary>
		/// Проверяет права у пользователя.
		/// </summary>
		/// <param name="user">Пользователь, права которого проверяются</param>
		/// <param name="permission">Право, наличие которого проверяется</param>
		/// <param name="actions">Действия, для которых нужно право</param>
		internal static void CheckPermission(IUser user, Permission permission, string actions) {
			// Unlike the mode-based overload, this exception gets only a message and no permission
			// codes.
			if (!user.Allowed(permission)) {
				throw new PermissionDeniedException(
					String.Format("User {0} ({1}) require permission {2} to perform actions {3}.", user.Name, user.Id, permission.LocalName, actions));
			}
		}

		#endregion

		/// <summary>
		/// A null payable part means none was given, so nothing is checked. Otherwise it must lie
		/// in 0..amount inclusive: with amount 3, payable 3 passes and payable 4 throws. The amount
		/// itself is checked separately by CheckModifierAmount.
		/// </summary>
		internal static void PreCheckModifierAmount(int amount, int? payableAmount) {
			if (payableAmount == null)
				return;

			if (payableAmount < 0)
				throw new ArgumentOutOfRangeException("payableAmount", payableAmount, string.Format("Payable part of the modifier amount must be equal to or greater than zero."));

			if (payableAmount > amount)
				throw new ArgumentOutOfRangeException("payableAmount", payableAmount, string.Format("Payable part of the modifier amount cannot be greater than its whole amount ({0}).", amount));
		}

		internal static void CheckModifierAmount(int amount, ICookingOrderItemBuilder cookingItem, Guid modifierId, string modifierName) {
			// Valid amounts are 1 to 99 inclusive: 0 throws here and 100 throws below.
			if (amount <= 0) {
				throw new ArgumentOutOfRangeException("amount", amount,
					string.Format("Modifier {0} ({1}) amount in product {2} ({3}) must be greater than zero.",
					              modifierName, modifierId, cookingItem.GetName(), cookingItem.Id));
			}

			if (amount > 99) {
				throw new ArgumentOutOfRangeException("amount", amount,
					string.Format("Modifier {0} ({1}) amount in product {2} ({3}) cannot be greater than {4}.",
					              modifierName, modifierId, cookingItem.GetName(), cookingItem.Id, 99));
			}
		}

		internal static void CheckModifierTotalAmount(decimal productAmount, IChoiceBindingEntry modifier, int amount) {

			// Amounts independent of the parent are not multiplied, so only the per-modifier range
			// applies to them.
			if (modifier.IsAmountIndependentOfParentAmount()) {
				return;
			}

			// An int times a decimal is computed in decimal. Amount 99 with product amount 1000
			// gives 99000, which exceeds the limit and throws; with product amount 999 it gives
			// 98901 and passes.
			decimal totalAmount = amount * productAmount;

			if (totalAmount > 98999.901m) {
				throw new ArgumentOutOfRangeException("amount", amount,
					string.Format("Total modifier amount cannot be greater than {0}. ", 98999.901m) +
					string.Format("Amount of “{0}” ({1}) modifier depends on its parent amount, ", modifier.GetEntryName(), modifier.Id) +
					string.Format("so total amount is (modifier amount × product amount) = ({0} × {1}) = {2}.", amount, productAmount, totalAmount));
			}
		}

		internal static void CheckDateTimeIsSqlCompatible(DateTime dateTime, string argumentName) {
			// Both bounds are inclusive, so a value exactly equal to SqlDateTime.MinValue or
			// MaxValue passes. DateTime comparison ignores Kind, so only the ticks are compared.
			if (dateTime < SqlDateTime.MinValue.Value) {
				throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O"),
					string.Format("Date must be convertible to sql datetime and therefore cannot be less than SqlDateTime.MinValue ({0:O})",
						SqlDateTime.MinValue.Value));
			}

			if (dateTime > SqlDateTime.MaxValue.Value) {
				throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O"),
					string.Format("Date must be convertible to sql datetime and therefore cannot be greater than SqlDateTime.MaxValue ({0:O})",
						SqlDateTime.MaxValue.Value));
			}
		}

		#region Discount and Surcharge

		internal static void CheckDiscountIsNotFullyAutomatic(IBaseDiscountType discountType) {
			// Only a type that is automatic, not manual and not applicable by card number is
			// rejected; manual or card-number use is enough to pass.
			if (discountType.IsAutomatic && !discountType.IsManual && !discountType.CanApplyByCardNumber) {
				throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): "
				                                       + "discount can be added only automatically.", discountType.Name, discountType.Id);
			}
		}

		internal static void CheckDiscountIsNotFlyer(IBaseDiscountType discountType) {
			if (discountType is IFlyerDiscountType) {
				throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): flyer discounts are not supported.",
				                                       discountType.Name, discountType.Id);
			}
		}

		internal static void CheckDiscountIsNotServiceFee(IBaseDiscountType discountType) {
			if (discountType is IServiceFeeDiscountType) {
				throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): service fee discounts are not supported.",
				                                       discountType.Name, discountType.Id);
			}
		}

		internal static void CheckDiscountIsNotFlexible(IBaseDiscountType discountType) {
			// This check and CheckDiscountIsFlexible form a pair: flexible sum discounts must come
			// with a sum, and only they may.
			if (discountType.DiscountByFlexibleSum()) {
				throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): flexible sum discounts should be added with sum.",
				                                       discountType.Name, discountType.Id);
			}
		}

		internal static void CheckDiscountIsFlexible(IBaseDiscountType discountType, decimal sum) {
			if (!discountType.DiscountByFlexibleSum()) {
				throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): only flexible sum discounts can be added with sum.",
					                                   discountType.Name, discountType.Id);
			}

			// The sum is validated only after the type is confirmed flexible.
			CheckDiscountSumIsValid(sum);
		}

		internal static void CheckDiscountSumIsValid(decimal sum) {
			// A sum must be strictly positive, at most 9999999999.999999999, and representable
			// under the currency rounding.
			if (sum <= decimal.Zero) {
				throw new ArgumentOutOfRangeException("sum", sum, "Discount sum must be greater than zero.");
			}
			if (sum > 9999999999.999999999m)
				throw new ArgumentOutOfRangeException("sum", sum, string.Format("Discount sum cannot be greater than {0}.", 9999999999.999999999m));
			CheckPriceForCurrencySettings(sum, "sum");
		}

		#endregion
		#region AssignPriceCategoryByCard

		internal static void CheckAssignPriceCategoryByCardPermission(IUser user) {
			// Mode All means the user needs both card-related permissions, not just one of them.
			CheckPermission(user, PermissionsCheckMode.All, "assign price category by card number",
				Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD, Permission.CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER
			);
		}

		#endregion
		#region AddDiscount

		internal static void CheckAddDiscountPermission(IUser user) {
			// Delegates to a CheckPermission overload that takes the action description before the
			// permission.
			CheckPermission(user, "add discount", Permission.CAN_INCREASE_AND_DISCOUNT);
		}

		internal static void CheckDeleteExternalPaymentPermission(IUser user) {
			CheckPermission(user, "delete external payment item", Permission.CAN_DELETE_EXTERNAL_PAYMENTS);
		}

		internal static void CheckDiscountIsActiveAndApplicable(IBaseDiscountType discountType, IBaseOrder order) {

			// The three checks run in order, active, then section, then service type, and the
			// first failure throws.
			if (!discountType.IsActive()) {
				throw new EntityUsingException(discountType.Id, "discountType (Id = {0}, Name = {1}) is not active.", discountType.Id, discountType.Name);
			}

			if (!discountType.CanApplyFor(order.RestaurantSection)) {
				throw new EntityUsingException(discountType.Id, "discountType (Id = {0}, Name = {1}) is not active at section {2} (Id = {3}).", discountType.Id,
					discountType.Name, order.RestaurantSection.Name, order.RestaurantSection.Id);
			}

			if (!discountType.CanApplyFor(order.GetOrderServiceType())) {
				throw new EntityUsingException(discountType.Id, "discountType (Id = {0}, Name = {1}) is not active for order's service type {2}.", discountType.Id,
					discountType.Name, order.GetOrderServiceType());
			}
		}

		#endregion

		#region AddDiscountByGuestCard

		internal static void CheckCanAddDiscountByCard(Brarovo.CashServer.Services.Data.IDiscountCard discountCard, string cardNumber) {
			// The null type check must come first, because the following checks dereference
			// discountCard.Type.
			if (discountCard.Type == null) {
				throw new EntityUsingException(discountCard.Id, "Cannot add discount by card {0} because it hasn't associated discount type.", discountCard.Card);
			}

			// The card's type must be both a card type and applicable by card number; failing
			// either one throws.
			if (!discountCard.Type.IsCard || !discountCard.Type.CanApplyByCardNumber) {
				throw new EntityUsingException(discountCard.Id, "discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number", discountCard.Type.Id, discountCard.Type.Name);
			}

			// The number is checked last, only once the card type is known to accept card numbers.
			if (!discountCard.IsMatch(cardNumber)) {
				throw new EntityUsingException(discountCard.Id, "Card number {0} is not matched to card info Id = {1}", cardNumber, discountCard.Id);
			}
		}

		#endregion

		public static void CheckPaymentItemCustomData(string customData) {
			// More than 5000 characters throws; exactly 5000 passes.
			if(customData.NullSafeLength() > 5000)
				throw new ArgumentException("Object to store is too large.", "customData");
		}

		/// <summary>
		/// A null price means none was given. Zero is allowed here, unlike a discount sum, which
		/// must be positive.
		/// </summary>
		public static void CheckPredefinedPrice(decimal? predefinedPrice) {
			if (predefinedPrice == null)
				return;

			if (predefinedPrice < decimal.Zero)
				throw new ArgumentOutOfRangeException("predefinedPrice", predefinedPrice, "Predefined price cannot be negative.");
			if(predefinedPrice > 9999999999.999999999m)
				throw new ArgumentOutOfRangeException("predefinedPrice", predefinedPrice, string.Format("Predefined price cannot be greater than {0}", 9999999999.999999999m));

			CheckPriceForCurrencySettings(predefinedPrice.Value, "predefinedPrice");
		}

		public static void CheckCanAddBraratroCardDiscount(IBaseOrder order, IReadOnlyCollection<BraratroCardDiscount> discounts) {
			// Every order item id referenced by any discount is collected, and ids of order items,
			// including nested children, are removed. Except also removes duplicates, so each
			// missing id appears once in the message. An empty discount collection always passes.
			var orderItemKeys = discounts
				.SelectMany(d => d.Discounts)
				.Select(di => di.OrderItemId)
				.Except(order.Items.WithIncludedChildren().Select(oi => oi.Id))
				.ToList();
			if (orderItemKeys.Any())
				throw new ConstraintViolationException("Order doesn't contain items with id: {0}.", String.Join(",", orderItemKeys));
		}

		public static void BraratroCardIsEnabled() {
			// Reads the enabled flag of the BraratroCard51 service on each call.
			if (!Services.BraratroCard51.IsEnabled)
				throw new ConstraintViolationException("braratroCard is not enabled. Check settings.");
		}

		private static void CheckPriceForCurrencySettings(decimal price, string argumentName) {
			// The price must already equal its currency-rounded value. If the currency rounds to
			// two decimals, 10.50 passes and 10.505 throws, because the difference is not zero.
			if ((price - CurrencyHelper.CurrencySpecificMoneyRound(price, false)) != decimal.Zero)
				throw new ArgumentOutOfRangeException(argumentName, price,
					string.Format("Sum {0} doesn't fit for the currency settings.", price));
		}

		internal static void CheckCollectionDoesNotContainDefaultValues<T>(IEnumerable<T> collection, string collectionName) {
			// default(T) is null for reference types and the zero value for value types, for
			// example Guid.Empty for Guid ids.
			if (collection.Contains(default(T))) throw new ArgumentOutOfRangeException(string.Format("{0} collection cannot contain {1}", collectionName, default(T)));
		}

		internal static void CheckCollectionDoesNotContainDuplicates<T>(IEnumerable<T> collection, string collectionName) {
			// Duplicate detection is left to HasDuplicates.
			if (collection.HasDuplicates()) throw new ArgumentOutOfRangeException(collectionName + " collection cannot contain duplicates");
		}

		internal static void CheckTablesAreNotDeleted(IEnumerable<ITable> tables, string operationName)
		{
			// Only the first deleted table found is reported, so the message names one table even
			// when several are deleted.
			var deletedTable = tables.FirstOrDefault(table => table.Deleted);
			if (deletedTable != null)
			{
				throw new EntityUsingException(deletedTable.Id, "Table #{0} is deleted and can't be used for {1} action.", deletedTable.Num, operationName);
			}
		}

		internal static void CheckOrderStatusIsNotClosedOrDeleted(Brarovo.CashServer.Services.Data.OrderStatus orderStatus) {
			// The status is converted to its API form for the message, so callers see the public
			// status name.
			if (orderStatus == Brarovo.CashServer.Services.Data.OrderStatus.CLOSED || orderStatus == Brarovo.CashServer.Services.Data.OrderStatus.DELETED)
				throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status.", IxteMex.Api.V8.Extensions.OrderStatusExtensions.ToApiOrderStatus(orderStatus));
		}

		internal static void CheckOrderIsNotDelivery(IBaseOrder order) {
			// The check is on the runtime type, so any implementation of IDeliveryOrder is
			// rejected.
			if (order is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder)
				throw new ConstraintViolationException("Operation is not supported for delivery order {0}.", order.Id);
		}

		internal static void CheckCashier(IUser user) {
			// UserType is tested as a flag, so a user with several roles passes as long as CASH is
			// among them.
			if (!user.Type.HasFlag(UserType.CASH))
				throw new ConstraintViolationException("User “{0}” is not a cashier.", user.Name);
		}

		internal static void CheckOrderWaiterForChanging(IUser waiter) {
			// Same flag test as for cashiers, using the WAITER role.
			if (!waiter.Type.HasFlag(UserType.WAITER))
				throw new ConstraintViolationException("User “{0}” is not a waiter and can't be set as order waiter.", waiter.Name);
		}

		internal static void CheckUserIsNotDeleted(IUser user) {
			if (user.Deleted)
				throw new EntityUsingException(user.Id, "User “{0}” is deleted.", user.Name);
		}

		internal static ActionResult<IChoiceBindingEntryBuilder> CreateModifier(
			Guid id, int amount, int? payableAmount, decimal parentAmount, decimal? predefinedPrice,
			IProduct product, IProductGroup parentGroup,
			IBaseOrderBuilder order,
			ICollection<IFixedSimpleChoiceBinding> simpleBindings,
			ICollection<IFixedGroupChoiceBinding> groupBindings,
			ICookingOrderItemBuilder cookingItem,
			bool generateItemSaleEventIdSecondary, SessionContext context) {
			// Set in one of the two branches below; each branch throws if no binding is found, so
			// the modifier is always assigned after the if.
			IChoiceBindingEntryBuilder modifier;
			// A modifier with a parent group must match a fixed group binding that holds the product;
			// without a group it must match a fixed simple binding.
			if (parentGroup != null) {
				// SingleOrDefault throws if more than one group binding contains the product, so
				// each product may sit in at most one fixed group binding.
				var fixedGroupBinding = groupBindings.SingleOrDefault(b => b.ChildBindings.Select(sb => sb.Product).Contains(product));
				if (fixedGroupBinding == null)
					throw new ConstraintViolationException(@"Cannot find fixed group modifiers '{0}' in order item '{1}' (Id = {2})", parentGroup.Name, cookingItem.GetName(), cookingItem.Id);
				var fixedChildBinding = fixedGroupBinding.ChildBindings.SingleOrDefault(b => Equals(b.Product, product));
				if (fixedChildBinding == null) {
					// The missing child binding is reported as not applicable when the item could
					// take the modifier from elsewhere. For a product item, this is when any
					// not-deleted product uses this product as its modifier schema. For a compound
					// item, it is when its schema has a group modifier for this parent group.
					// Otherwise the item is reported as not found.
					switch (cookingItem) {
						case IProductOrderItemBuilder _ when Services.ServerEntities.GetAllNotDeleted<IProduct>(p => Equals(p.ModifierSchema, product)).Any():
						case ICompoundOrderItemBuilder compoundItem when compoundItem.ModifierSchema.GroupModifiers.Any(group => group.ProductGroup.Id == parentGroup.Id):
							throw new ConstraintViolationException(@"Modifier item '{0}' cannot be applied to the order item '{1}' (Id = {2})", product.Name, cookingItem.GetName(), cookingItem.Id);
						default:
							throw new ConstraintViolationException(@"Cannot find fixed group modifiers item '{0}' in order item '{1}' (Id = {2})", product.Name, cookingItem.GetName(), cookingItem.Id);
					}
				}
				// The group binding's rank is passed so the entry keeps the position of its group.
				modifier = Services.Orders.GetNewChoiceBindingEntry(id, fixedChildBinding, parentGroup, fixedGroupBinding.Rank, generateItemSaleEventIdSecondary);
			} else {
				// As above, more than one simple binding for the same product makes
				// SingleOrDefault throw.
				var fixedSimpleBinding = simpleBindings.SingleOrDefault(b => Equals(b.Product, product));
				if (fixedSimpleBinding == null)
					throw new ConstraintViolationException(@"Cannot find fixed simple modifiers item '{0}' in order item '{1}' (Id = {2})", product.Name, cookingItem.GetName(), cookingItem.Id);
				modifier = Services.Orders.GetNewChoiceBindingEntry(id, fixedSimpleBinding, generateItemSaleEventIdSecondary);
			}

			// The range check uses the amount given by the caller, before conversion; the
			// converted value is what gets stored.
			CheckModifierTotalAmount(parentAmount, modifier, amount);
			// A modifier that depends on its parent's amount is stored multiplied by it.
			var convertedAmount = amount * (modifier.IsAmountIndependentOfParentAmount() ? 1 : parentAmount);
			// Only a strict stop list blocks the sale, and the check uses the converted amount. A
			// product in the stop list still passes when the user has CAN_SELL_STOP_LIST.
			if (Services.Config.CafeSetup.Instance.StopListIsStrict && Services.StopList.IsInStopList(product, null, convertedAmount))
				CheckPermission(context.User, Permission.CAN_SELL_STOP_LIST, $@"Add product from stop list.{Environment.NewLine}Product “{product.Name}” ({product.Id})");

			// The amounts and price are assigned only after every check has passed.
			modifier.Amount = convertedAmount;
			modifier.PredefinedPayableAmount = payableAmount;
			modifier.PredefinedPrice = predefinedPrice;
			// The result is built from the order and the new entry through its CreateFrom member.
			return ActionResult.FromOrderElement(order, modifier, p => p.CreateFrom, context);
		}

		internal static void CheckSearchQuery(string query)
		{
			// The query is limited to 200 characters.
			PrecheckStringPropertyConstraints(query, "query", false, 200);
		}

		internal static void CheckChequeAdditionalInfo(ICashRegister cashRegister, Brarovo.CashServer.Services.Data.ChequeAdditionalInfo info)
		{
			// The cash register is required even when there is no cheque info to check.
			if (cashRegister == null)
			{
				throw new ArgumentNullException("cashRegister");
			}
			if (info == null)
			{
				return;
			}
			// Each contact field is checked only when it is non-empty, so an empty phone, email or
			// settlement place needs no register support.
			if (!info.Phone.IsNullOrEmpty() && !cashRegister.IsSmsSendingSupported())
			{
				throw new ConstraintViolationException("Cash register “{0}” #{1} doesn't support sms sending.", cashRegister.Name, cashRegister.Number);
			}
			if (!info.Email.IsNullOrEmpty() && !cashRegister.IsEmailSendingSupported())
			{
				throw new ConstraintViolationException("Cash register “{0}” #{1} doesn't support email sending.", cashRegister.Name, cashRegister.Number);
			}
			if (!info.SettlementPlace.IsNullOrEmpty() && !cashRegister.IsSettlementPlaceSupported()) {
				throw new ConstraintViolationException("Cash register “{0}” #{1} doesn't support settlement place in a cheque.",
				                                       cashRegister.Name, cashRegister.Number);
			}
		}

		internal static void CheckDeliveryCourierAssigned(IDeliveryOrderEntity order)
		{
			// An internal courier or an external courier service's courier is enough. The
			// null-conditional makes missing external service data count as no courier.
			if (order.Delivery.Courier == null && order.Delivery.ExternalCourierServiceData?.Courier == null)
			{
				throw new InvalidOperationException(
					$"Order #{order.Number} ({order.Id}) has no assigned courier. Assign a courier using {nameof(IxteMexApiV8::IxteMex.Api.Editors.IEditSession.ChangeDeliveryCourier)} "
					+ $"or {nameof(IxteMexApiV8::IxteMex.Api.IOperationServiceInternal.ChangeRideExternalCourier)} before sending delivery on the way.");
			}
		}

		#region Predefined id

		internal void CheckUniquePredefinedId()
		{
			// With no predefined ids used in this session, no lookups are made.
			if (context.UsedPredefinedId.IsEmpty()) {
				return;
			}

			// Ids are checked against customers first, then streets, then products, and finally
			// every order. Each clash is reported through ThrowExceptionPredefinedIdDuplicated
			// with the first conflicting entity's id.
			var duplicatedCustomers = Services.CommonEntities.GetCustomersByIds(context.UsedPredefinedId.Ids, true);
			if (duplicatedCustomers.Any()) {
				context.UsedPredefinedId.ThrowExceptionPredefinedIdDuplicated(duplicatedCustomers.First().Id, "duplicatedCustomers.First().Id");
			}

			var duplicatedStreets = Services.CommonEntities.GetStreetsByIds(context.UsedPredefinedId.Ids);
			if (duplicatedStreets.Any()) {
				context.UsedPredefinedId.ThrowExceptionPredefinedIdDuplicated(duplicatedStreets.First().Id,
					"duplicatedStreets.First().Id");
			}

			var duplicatedProductEntities = Services.ServerEntities.TryGetByIds<IProduct>(context.UsedPredefinedId.Ids);
			if (duplicatedProductEntities.Any()) {
				context.UsedPredefinedId.ThrowExceptionPredefinedIdDuplicated(duplicatedProductEntities.First().Id,
					"duplicatedProductEntities.First().Id");
			}

			// Every front order entity is passed to CheckUniquePredefinedIdInOrder, so this last
			// step scales with the number of orders held.
			Services.FrontEntities.GetAll<IBaseOrderEntity>().ForEach(CheckUniquePredefinedIdInOrder);
		}

		#endregion

	}
}
