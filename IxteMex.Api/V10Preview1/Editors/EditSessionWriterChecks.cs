/*
 * Validation guards used by the edit session writer: each static check inspects an order, reserve,
 * user, price, modifier amount, date, discount or payment value and throws a
 * ConstraintViolationException, an ArgumentException variant, an EntityUsingException or a
 * PermissionDeniedException when an edit would break a rule; otherwise it returns without effect.
 * The checks share no state and can run in any order, though several chain to one another, such as
 * price checks that end in CheckPriceForCurrencySettings. Every permission rule goes through the
 * CheckPermission overloads, which ask the user's Allowed method and build a message that names
 * the missing permissions. The bill-cancellation checks may compute prices and discounts
 * themselves when the caller does not pass them.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Editors
{
	using IxteMexApiV10Preview1::IxteMex.Api;
  using System;
  using System.Collections.Generic;
  using System.Data.SqlTypes;
  using System.Linq;
  using Brarovo.CashServer.Services;
  using Brarovo.CashServer.Services.Data;
  using Brarovo.CashServer.Services.Data.Deliveries;
  using Brarovo.CashServer.Services.Data.Discounts;
  using Brarovo.CashServer.Services.Data.Orders;
  using Brarovo.CashServer.Services.Extensions;
  using Brarovo.Common;
  using Brarovo.Data;
  using Brarovo.Framework.Common;
  using Brarovo.Framework.Data;
  using Exceptions;
  using Extensions;
  using Brarovo.CashServer.Services.EntityBuilders.Orders;
  using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
  using PermissionsCheckMode = Brarovo.CashServer.Services.PermissionsCheckMode;
  using IOrderPrices = Brarovo.CashServer.Services.Data.PriceList.IOrderPrices;
  using IOrderTaxes = Brarovo.CashServer.Services.Data.PriceList.IOrderTaxes;

  internal sealed partial class EditSessionWriter
  {
    /// <summary>
    /// The allowed sign depends on whether the dish is for purchase: ordinary items need 0 to
    /// 9999999999.999999999, purchase items need -9999999999.999999999 to 0, and zero passes either
    /// way. For example, a purchase item with open price 5 throws, while -5 passes. The
    /// currency-settings check runs first, so its failure comes before any range error.
    /// </summary>
    public static void CheckOpenPrice(IProductOrderItem productOrderItem, decimal openPrice)
    {
      CheckPriceForCurrencySettings(openPrice, "openPrice");

      // This branch and the next test opposite conditions, so exactly one set of bounds applies to
      // any item.
      if(!productOrderItem.Dish.IsForPurchase)
      {
        if(openPrice < 0)
          throw new ArgumentOutOfRangeException("openPrice", openPrice, String.Format("The open price value of the order item '{0}' ({1}) must be greater than or equal to zero.", productOrderItem.GetName(), productOrderItem.Dish.Id));
        if(openPrice > 9999999999.999999999m)
          throw new ConstraintViolationException(String.Format("Order item price cannot be greater then {0}.", 9999999999.999999999m));
      }

      if(productOrderItem.Dish.IsForPurchase)
      {
        if(openPrice > 0)
          throw new ArgumentOutOfRangeException("openPrice", openPrice, String.Format("The order item '{0}' ({1}) is for purchase therefore open price value must be less than or equal to zero.", productOrderItem.GetName(), productOrderItem.Dish.Id));
        if(openPrice < -9999999999.999999999m)
          throw new ConstraintViolationException(String.Format("Order item price cannot be less then {0}.", -9999999999.999999999m));
      }
    }

    /// <summary>Throws exception if <see cref="ReserveStatus">reserve status</see> is not a status «New»</summary>
    /// <param name="reserveStatus"><see cref="ReserveStatus">Reserve status</see> to check</param>
    public static void CheckReserveStatusIsNew(ReserveStatus reserveStatus)
    {
      CheckReserveStatusIs(reserveStatus, ReserveStatus.New);
    }

    /// <summary>Throws exception if <see cref="ReserveStatus">reserve status</see> is not of required values</summary>
    /// <param name="reserveStatus"><see cref="ReserveStatus">Reserve status</see> to check</param>
    /// <param name="validStatuses"><see cref="ReserveStatus">Reserve statuses</see> for which to suppress an exception</param>
    public static void CheckReserveStatusIs(ReserveStatus reserveStatus, params ReserveStatus[] validStatuses)
    {
      // The params array lets callers list several acceptable statuses; the exception is raised
      // when NotIn reports that the status is not among them.
      if(reserveStatus.NotIn(validStatuses))
        throw new ConstraintViolationException("Cannot apply changes to reserve with “{0}” status.", reserveStatus);
    }

    /// <summary>
    /// The conditions are checked in sequence and the first failure is thrown: the order must be a
    /// table-service order, must not be bound to a reserve, must have status New, and must contain
    /// no printed items.
    /// </summary>
    internal static void CheckOrderIsValidForBanquet(IBaseOrder order)
    {
      if(!order.IsTableServiceOrder())
        throw new ArgumentException(String.Format("Order of type “{0}” cannot be used for banquet.", order.GetType()));

      // A non-empty ReserveId means the order already belongs to a reserve, and an order may
      // belong to only one.
      if(order.ReserveId != Guid.Empty)
        throw new ArgumentException(String.Format("Order {0} ({1}) is already bound to reserve ({2}). Order cannot be bound to multiple reserves.", order.Number, order.Id, order.ReserveId));

      CheckOrderStatusIsNew(order.Status);

      // An item counts as printed as soon as its PrintTime has a value.
      if(order.Items.Any(item => item.PrintTime.HasValue))
        throw new ConstraintViolationException("Order {0} ({1}) has printed items. Creating banquet from existing order with printed items is disallowed.", order.Number, order.Id);
    }

    internal static void CheckOrderHasNoFiscalizationError(IBaseOrder order)
    {
      // The decision comes from the orders service; this method only turns a negative answer into
      // an ArgumentException that carries the order number and id.
      if(!Services.Orders.CanEditOrderWithFiscalizationError(order))
        throw new ArgumentException(String.Format("Order {0} ({1}) cannot be edited. The fiscalization of the order failed or was interrupted.", order.Number, order.Id));
    }

    /// <summary>Throws exception if <see cref="OrderStatus">order status</see> is not a status «New» or «Bill»</summary>
    /// <param name="orderStatus"><see cref="OrderStatus">Order status</see> to check</param>
    public static void CheckOrderStatusIsOpen(OrderStatus orderStatus)
    {
      // The message shows the status converted to the API enum, so callers see API names rather
      // than internal ones.
      if(orderStatus.NotIn(OrderStatus.NEW, OrderStatus.BILL))
        throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}” or “{2}”.", orderStatus.ToApiOrderStatus(), IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderStatus.New, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderStatus.Bill);
    }

    /// <summary>Throws exception if <see cref="OrderStatus">order status</see> is not a status «New», «Bill» or «Closed»</summary>
    /// <param name="orderStatus"><see cref="OrderStatus">Order status</see> to check</param>
    public static void CheckOrderStatusIsOpenOrClosed(OrderStatus orderStatus)
    {
      if(orderStatus.NotIn(OrderStatus.NEW, OrderStatus.BILL, OrderStatus.CLOSED))
        throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}”, “{2}”or “{3}”.", orderStatus.ToApiOrderStatus(), IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderStatus.New, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderStatus.Bill, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderStatus.Closed);
    }

    /// <summary>Throws exception <see cref="OrderStatus">order status</see> is «Deleted»</summary>
    /// <param name="orderStatus"><see cref="OrderStatus">Order status</see> to check</param>
    public static void CheckOrderStatusIsNotDeleted(OrderStatus orderStatus)
    {
      // Only Deleted is rejected here; New, Bill and Closed orders all pass.
      if(orderStatus == OrderStatus.DELETED)
        throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status.", orderStatus.ToApiOrderStatus());
    }

    public static void CheckOrderStatusIsNotClosedOrDeleted(OrderStatus orderStatus)
    {
      // Both Closed and Deleted orders are rejected, so only orders that are still open can pass.
      if(orderStatus == OrderStatus.CLOSED || orderStatus == OrderStatus.DELETED)
        throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status.", orderStatus.ToApiOrderStatus());
    }

    internal static void CheckOrderIsNotDelivery(IBaseOrder order)
    {
      // The test is a runtime type check, so any order object that implements IDeliveryOrder is
      // refused.
      if(order is IDeliveryOrder)
        throw new ConstraintViolationException("Operation is not supported for delivery order {0}.", order.Id);
    }

    internal static void CheckCashier(IUser user)
    {
      // UserType is tested as a flag set, so a user with several roles passes as long as CASH is
      // one of them.
      if(!user.Type.HasFlag(UserType.CASH))
        throw new ConstraintViolationException("User “{0}” is not a cashier.", user.Name);
    }

    internal static void CheckOrderWaiterForChanging(IUser waiter)
    {
      // As with the cashier check, WAITER only has to be one of the user's type flags.
      if(!waiter.Type.HasFlag(UserType.WAITER))
        throw new ConstraintViolationException("User “{0}” is not a waiter and can't be set as order waiter.", waiter.Name);
    }

    internal static void CheckUserIsNotDeleted(IUser user)
    {
      // The exception carries the user's id so the caller can tell which entity blocked the edit.
      if(user.Deleted)
        throw new EntityUsingException(user.Id, "User “{0}” is deleted.", user.Name);
    }
    /// <summary>Проверяет <paramref name="paymentSum">сумму платежа</paramref> на валидность.</summary>
    /// <param name="paymentSum">Сумма платежа.</param>
    /// <exception cref="ConstraintViolationException">Если <paramref name="paymentSum"/> отрицательна.</exception>
    public static void CheckPaymentSum(decimal paymentSum)
    {
      // Zero is accepted; only negative sums are refused, and that happens before the
      // currency-settings check.
      if(paymentSum < 0)
        throw new ConstraintViolationException("Payment sum {0} must be nonnegative.", paymentSum);
      CheckPriceForCurrencySettings(paymentSum, "paymentSum");
    }

    /// <summary>Эксепшн если отменяется чек без подтверждения у заказа (или у позиций) и у пользователя нет прав на подтверждение чека для данной посуды</summary>
    /// <param name="order">Заказ</param>
    /// <param name="user">Пользователь</param>
    /// <param name="item">Заказ или позиция заказа</param>
    public static void CheckBillCancelledWithoutConfirmation(IBaseOrder order, IUser user, Either<IRootOrderItem, IChoiceBindingEntry> item = null)
    {
      // Nothing is required unless the order itself is flagged. When an item is given, Case checks
      // whichever side of the Either is present; otherwise every included item and its included
      // children are scanned. CAN_CANCEL_BILL is demanded only if some checked entry is flagged.
      if(order.BillCancelledWithoutConfirmation)
        if(item != null ? item.Case(i => i.BillCancelledWithoutConfirmation(), e => e.BillCancelledWithoutConfirmation()) : Services.Orders.GetIncludedItems(order).SelectMany(i => i.WithIncludedChildren()).Any(e => e.BillCancelledWithoutConfirmation()))
          CheckPermission(user, "edit orders which bill cancelled without confirmation", Permission.CAN_CANCEL_BILL);
    }

    /// <summary>Эксепшн если отменяется чек без подтверждения с валидными суммами у заказа (или у позиций) и у пользователя нет прав на подтверждение чека для данной посуды</summary>
    /// <param name="order">Заказ</param>
    /// <param name="user">Пользователь</param>
    /// <param name="orderPrices">Фиксированная или расчётная цена заказа</param>
    /// <param name="discounts">Применённые скидки</param>
    /// <param name="orderTaxes">Фиксированные или расчётные налоги заказа</param>
    public static void CheckBillCancelledWithoutConfirmationAndResultSums(IBaseOrder order, IUser user, IOrderPrices orderPrices = null, IReadOnlyCollection<IAppliedDiscountItem> discounts = null, IOrderTaxes orderTaxes = null)
    {
      // Unlike CheckBillCancelledWithoutConfirmation, this requires the permission only when a
      // flagged entry's current result sum differs from its confirmed one, so edits that leave the
      // confirmed sums unchanged need no extra right.
      if(order.BillCancelledWithoutConfirmation)
      {
        // Prices are resolved before discounts because the discount calculation takes the order
        // prices as input.
        if(orderPrices == null)
          orderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order);

        if(discounts == null)
          discounts = ServiceFactory.Instance.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();

        // Only entries flagged as cancelled without confirmation are compared; the walk includes
        // children of included items.
        foreach(var entry in Services.Orders.GetIncludedItems(order).SelectMany(i => i.WithIncludedChildren()).Where(e => e.BillCancelledWithoutConfirmation()))
        {
          // Round discounts are left out of the per-entry sum, and orderTaxes is passed through as
          // given, even when null.
          var resultSum = Services.Orders.GetOrderEntryResultSum(entry, order, orderPrices, discounts.Where(d => !d.IsRoundDiscount()).ToList(), orderTaxes);
          if(entry.ConfirmedResultSum != resultSum)
          {
            CheckPermission(user, "edit orders which bill cancelled without confirmation", Permission.CAN_CANCEL_BILL);
            // One mismatch is enough: either CheckPermission has already thrown, or the user holds
            // the permission and the remaining entries need no check.
            return;
          }
        }
      }
    }

    /// <summary>
    /// The first matching branch sets the required permission: delivery orders need
    /// CAN_EDIT_DELIVERY; reserve orders without a waiter need CAN_EDIT_RESERVES; orders of another
    /// waiter in a section that forbids opening others' orders need CAN_ACCESS_OTHERS_TABLES; every
    /// other case needs CAN_HAVE_ORDERS or CAN_ACCESS_OTHERS_TABLES. For example, an order of
    /// waiter A edited by user B in a section that allows opening others' orders falls through to
    /// the last branch.
    /// </summary>
    public static void CheckOrderAccessPermissions(IBaseOrder order, IUser user)
    {
      if(order is IDeliveryOrder)
      {
        CheckPermission(user, "edit delivery orders", Permission.CAN_EDIT_DELIVERY);
      }
      else if(order.ReserveId != Guid.Empty && order.Waiter == null)
      {
        CheckPermission(user, "edit reserve or banquet orders", Permission.CAN_EDIT_RESERVES);
      }
      else if(order.Waiter != user && !order.RestaurantSection.WaiterCanOpenOthersOrders)
      {
        CheckPermission(user, "edit orders of other users", Permission.CAN_ACCESS_OTHERS_TABLES);
      }
      else
      {
        CheckPermission(user, PermissionsCheckMode.Any, "edit orders", Permission.CAN_HAVE_ORDERS, Permission.CAN_ACCESS_OTHERS_TABLES);
      }
    }

    /// <summary>Throws exception if user do not have permission to edit reserves</summary>
    /// <param name="user"><see cref="User">User</see> performing an operation</param>
    internal static void CheckReserveEditPermission(IUser user)
    {
      CheckPermission(user, "edit reserves and banquets", Permission.CAN_EDIT_RESERVES);
    }

    /// <summary>
    /// A single permission is wrapped in an array and checked in All mode, so the user must hold
    /// it.
    /// </summary>
    internal static void CheckPermission(IUser user, string actionPermissionNeededFor, Permission permission)
    {
      CheckPermission(user, PermissionsCheckMode.All, actionPermissionNeededFor, new[]{permission});
    }

    /// <summary>
    /// The message says "all" or "any" according to checkMode and lists the permissions' local
    /// names. The exception also receives their codes and local names in the same order as the
    /// permissions array.
    /// </summary>
    internal static void CheckPermission(IUser user, PermissionsCheckMode checkMode, string actionPermissionsNeededFor, params Permission[] permissions)
    {
      if(!user.Allowed(checkMode, permissions))
      {
        throw new PermissionDeniedException(String.Format("Access denied. User {0} ({1}) must have {2} of {3} permissions to {4}.", user.Name, user.Id, checkMode == PermissionsCheckMode.All ? "all" : "any", String.Join(", ", permissions.Select(p => p.LocalName)), actionPermissionsNeededFor), permissions.Select(p => p.Code).ToArray(), permissions.Select(p => p.LocalName).ToArray());
      }
    }

    /// <summary>
    /// The action description is made from the runtime type names of the actions, joined with
    /// commas; two actions of types X and Y, for example, give "X, Y".
    /// </summary>
    private static void CheckPermission(IUser user, Permission permission, IEnumerable<IEditActionBase> actions)
    {
      CheckPermission(user, permission, String.Join(", ", actions.Select(a=>a.GetType().Name).ToArray()));
    }

    /// <summary>
    /// This overload uses the single-permission Allowed call and passes null for the code and name
    /// arrays, so only the message identifies the permission.
    /// </summary>
    internal static void CheckPermission(IUser user, Permission permission, string actions)
    {
      if(!user.Allowed(permission))
      {
        throw new PermissionDeniedException(String.Format("User {0} ({1}) require permission {2} to perform actions {3}.", user.Name, user.Id, permission.LocalName, actions), null, null);
      }
    }

    /// <summary>
    /// A null payable amount means there is no payable part to check. Otherwise it must lie between
    /// 0 and amount inclusive: with amount 3, payable 3 passes and payable 4 throws. The amount
    /// itself is not checked here.
    /// </summary>
    internal static void PreCheckModifierAmount(int amount, int? payableAmount)
    {
      //nothing to check
      if(!payableAmount.HasValue)
        return;

      if(payableAmount < 0)
      {
        throw new ConstraintViolationException(
            ConstraintViolationExceptionReason.InvalidFieldData, 
            "Payable part of the modifier amount must be equal to or greater than zero.");
      }

      if(payableAmount > amount)
      {
        throw new ConstraintViolationException(
            ConstraintViolationExceptionReason.InvalidFieldData, 
            string.Format("Payable part of the modifier amount cannot be greater than its whole amount ({0}).", amount));
      }
    }

    /// <summary>
    /// The modifier amount must be between 1 and 99 inclusive; the message names the modifier and
    /// the product that carries it.
    /// </summary>
    internal static void CheckModifierAmount(Int32 amount, ICookingOrderItemBuilder cookingItem, Guid modifierId, string modifierName)
    {
      if(amount <= 0)
        throw new ConstraintViolationException(ConstraintViolationExceptionReason.InvalidFieldData, String.Format("Modifier {0} ({1}) amount in product {2} ({3}) must be greater than zero.", modifierName, modifierId, cookingItem.GetName(), cookingItem.Id));
      if(amount > 99)
        throw new ConstraintViolationException(ConstraintViolationExceptionReason.InvalidFieldData, String.Format("Modifier {0} ({1}) amount in product {2} ({3}) cannot be greater than {4}.", modifierName, modifierId, cookingItem.GetName(), cookingItem.Id, 99));
    }

    /// <summary>
    /// Only modifiers whose amount scales with the parent are checked. Their total, amount ×
    /// productAmount, must not exceed 98999.901: 99 × 999.999 = 98999.901 passes, while 99 × 1000 =
    /// 99000 throws. The multiplication is done in decimal.
    /// </summary>
    internal static void CheckModifierTotalAmount(decimal productAmount, IChoiceBindingEntry modifier, int amount)
    {
      if(modifier.IsAmountIndependentOfParentAmount())
        return;
      var totalModifierAmount = amount * productAmount;
      if(totalModifierAmount > 98999.901m)
        throw new ConstraintViolationException(ConstraintViolationExceptionReason.InvalidFieldData, string.Format("Total modifier amount cannot be greater than {0}. ", 98999.901m) +
          string.Format("Amount of “{0}” ({1}) modifier depends on its parent amount, ", modifier.GetEntryName(), modifier.Id) +
          string.Format("so total amount is (modifier amount × product amount) = ({0} × {1}) = {2}.", amount, productAmount, totalModifierAmount));
    }

    /// <summary>
    /// Both ends are inclusive, because only values strictly outside the SqlDateTime range are
    /// rejected. The offending value is reported in round-trip "O" format.
    /// </summary>
    internal static void CheckDateTimeIsSqlCompatible(DateTime dateTime, string argumentName)
    {
      if(dateTime < SqlDateTime.MinValue.Value)
        throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O"), string.Format("Date must be convertible to sql datetime and therefore cannot be less than SqlDateTime.MinValue ({0:O})", SqlDateTime.MinValue.Value));
      if(dateTime > SqlDateTime.MaxValue.Value)
        throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O"), string.Format("Date must be convertible to sql datetime and therefore cannot be greater than SqlDateTime.MaxValue ({0:O})", SqlDateTime.MaxValue.Value));
    }

    /// <summary>Проверить, что скидка не является полностью автоматической</summary>
    internal static void CheckDiscountIsNotFullyAutomatic(IBaseDiscountType discountType)
    {
      // A type counts as fully automatic only when it is automatic, is not manual, and cannot be
      // applied by card number; either of the last two makes it addable.
      if(discountType.IsAutomatic && !discountType.IsManual && !discountType.CanApplyByCardNumber)
        throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): discount can be added only automatically.", discountType.Name, discountType.Id);
    }

    /// <summary>Проверить, что скидка не является скидкой с фонарика</summary>
    internal static void CheckDiscountIsNotFlyer(IBaseDiscountType discountType)
    {
      // Rejection is based only on whether the discount type implements IFlyerDiscountType.
      if(discountType is IFlyerDiscountType)
        throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): flyer discounts are not supported.", discountType.Name, discountType.Id);
    }

    /// <summary>Проверить, что скидка не является обслуживающей</summary>
    internal static void CheckDiscountIsNotServiceFee(IBaseDiscountType discountType)
    {
      // Rejection is based only on whether the discount type implements IServiceFeeDiscountType.
      if(discountType is IServiceFeeDiscountType)
        throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): service fee discounts are not supported.", discountType.Name, discountType.Id);
    }

    /// <summary>Проверить, что скидка не является скидкой с указанием суммы</summary>
    internal static void CheckDiscountIsNotFlexible(IBaseDiscountType discountType)
    {
      // This and CheckDiscountIsFlexible are opposites: flexible-sum types must go through the
      // overload that takes a sum.
      if(discountType.DiscountByFlexibleSum())
        throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): flexible sum discounts should be added with sum.", discountType.Name, discountType.Id);
    }

    /// <summary>Проверить, что скидка является скидкой с указанием суммы</summary>
    internal static void CheckDiscountIsFlexible(IBaseDiscountType discountType, decimal sum)
    {
      // Only after the type is confirmed as flexible is the sum itself validated.
      if(!discountType.DiscountByFlexibleSum())
        throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): only flexible sum discounts can be added with sum.", discountType.Name, discountType.Id);
      CheckDiscountSumIsValid(sum);
    }

    internal static void CheckDiscountSumIsValid(decimal sum)
    {
      // The accepted range is (0, 9999999999.999999999]: unlike payment sums, a zero discount sum
      // is refused. The currency-settings check runs last.
      if(sum <= 0)
        throw new ArgumentOutOfRangeException("sum", sum, "Discount sum must be greater than zero.");
      if(sum > 9999999999.999999999m)
        throw new ArgumentOutOfRangeException("sum", sum, string.Format("Discount sum cannot be greater than {0}.", 9999999999.999999999m));
      CheckPriceForCurrencySettings(sum, "sum");
    }

    internal static void CheckAssignPriceCategoryByCardPermission(IUser user)
    {
      // In All mode the user needs both card-related permissions, not just one.
      CheckPermission(user, PermissionsCheckMode.All, "assign price category by card number", Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD, Permission.CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER);
    }

    internal static void CheckAddDiscountPermission(IUser user)
    {
      CheckPermission(user, "add discount", Permission.CAN_INCREASE_AND_DISCOUNT);
    }

    internal static void CheckDeleteExternalPaymentPermission(IUser user)
    {
      CheckPermission(user, "delete external payment item", Permission.CAN_DELETE_EXTERNAL_PAYMENTS);
    }

    /// <summary>Проверить, что скидка активна и применима к данному заказу по типам счета и секции.</summary>
    internal static void CheckDiscountIsActiveAndApplicable(IBaseDiscountType discountType, IBaseOrder order)
    {
      // Three checks run in order: the type must be active, allowed in the order's restaurant
      // section, and allowed for the order's service type. The last two report the EntityDeleted
      // reason.
      if(!discountType.IsActive())
        throw new EntityUsingException(discountType.Id, "discountType (Id = {0}, Name = {1}) is not active.", discountType.Id, discountType.Name);
      if(!discountType.CanApplyFor(order.RestaurantSection))
        throw new ConstraintViolationException(
          ConstraintViolationExceptionReason.EntityDeleted,
          "discountType (Id = {0}, Name = {1}) is not active at section {2} (Id = {3}).",
          discountType.Id, discountType.Name, order.RestaurantSection.Name, order.RestaurantSection.Id);
      if(!discountType.CanApplyFor(order.GetOrderServiceType()))
        throw new ConstraintViolationException(ConstraintViolationExceptionReason.EntityDeleted, "discountType (Id = {0}, Name = {1}) is not active for order's service type {2}.", discountType.Id, discountType.Name, order.GetOrderServiceType());
    }

    /// <summary>Проверить, что по карте можно добавить скидку и она совпадает с введённым номером карты.</summary>
    internal static void CheckCanAddDiscountByCard(IDiscountCard discountCard, string cardNumber)
    {
      // The card's type is checked for null first, because every later check reads properties of
      // it.
      if(discountCard.Type == null)
        throw new EntityUsingException(discountCard.Id, "Cannot add discount by card " + discountCard.Card + " because it hasn't associated discount type.");

      // The type must be a card type and must also allow application by card number; failing
      // either refuses the card.
      if(!discountCard.Type.IsCard || !discountCard.Type.CanApplyByCardNumber)
        throw new EntityUsingException(discountCard.Id, string.Format("discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number", discountCard.Type.Id, discountCard.Type.Name));

      // The entered number must match the stored card, so a valid card type alone is not enough.
      if(!discountCard.IsMatch(cardNumber))
        throw new EntityUsingException(discountCard.Id, string.Format("Card number {0} is not matched to card info Id = {1}", cardNumber, discountCard.Id));
    }

    public static void CheckPaymentItemCustomData(string customData)
    {
      // Strings longer than 5000 characters are rejected with an ArgumentException that names
      // customData.
      if(customData.NullSafeLength() > 5000)
        throw new ArgumentException("Object to store is too large.", "customData");
    }

    public static void CheckPredefinedPrice(decimal? predefinedPrice)
    {
      // A null predefined price means none is set, so there is nothing to validate.
      if(!predefinedPrice.HasValue)
        return;

      // The accepted range is 0 to 9999999999.999999999 inclusive; the currency-settings check
      // runs on the unwrapped value only after both bounds pass.
      if(predefinedPrice < 0)
        throw new ArgumentOutOfRangeException(nameof(predefinedPrice), predefinedPrice, "Predefined price cannot be negative.");
      if(predefinedPrice > 9999999999.999999999m)
        throw new ArgumentOutOfRangeException(nameof(predefinedPrice), predefinedPrice, $"Predefined price cannot be greater than {9999999999.999999999m}");

      CheckPriceForCurrencySettings(predefinedPrice.Value, nameof(predefinedPrice));
    }
  }
}
