/*
 * Checks edit-session input and user permissions, and throws a typed exception (permission denied,
 * constraint violation, out of range, entity in use) when a rule fails. Static guards cover
 * modifier amounts, prices, dates, discounts, cards, cheque info and permissions, so callers can
 * validate single values. The instance part wraps a user and an edit session in a SessionContext
 * and runs pre, main and post check passes over the session's actions. It then locks the entities
 * the session touches. Lock holders gathered by LockEntities stay in the shared context until
 * ExtractLocks hands them over and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Licensing;
using IxteMex.Api.V8Preview1.Data;
using Permission = Brarovo.Data.Permission;

namespace IxteMex.Api.V8Preview1.Editors
{
    internal sealed partial class EditSessionWriter : IDisposable
    {
        #region Service guards

        /// <summary>
        /// Returns at once unless the whole order has the bill-cancelled-without-confirmation flag.
        /// Prices and discounts are computed only when the caller passes null for them, so callers
        /// that already hold them avoid a second calculation. Each included item and each included
        /// child with the same flag has its result sum recomputed and compared with its confirmed
        /// sum. The first mismatch requires CAN_CANCEL_BILL.
        /// </summary>
        public static void CheckBillCancelledWithoutConfirmationAndResultSums(
            IBaseOrder order, IUser user, IOrderPrices orderPrices = null, IReadOnlyCollection<IAppliedDiscountItem> discounts = null)
        {
            if (!order.BillCancelledWithoutConfirmation)
                return;

            orderPrices = orderPrices ?? ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order);
            discounts = discounts ?? ServiceFactory.Instance.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();

            foreach (var orderEntry in Services.Orders
                .GetIncludedItems(order)
                .SelectMany(i => i.WithIncludedChildren())
                .Where(e => e.BillCancelledWithoutConfirmation()))
            {
                // Discounts for which IsRoundDiscount holds are left out of the per-entry sum. The
                // filtered list does not depend on the entry, so it is the same on every pass.
                var currentDiscounts = discounts.Where(d => !d.IsRoundDiscount()).ToList();

                var resultSum = Services.Orders.GetOrderEntryResultSum(orderEntry, currentDiscounts, order, orderPrices);

                if (orderEntry.ConfirmedResultSum != resultSum)
                {
                    CheckPermission(user, "Access denied. User must have {0} permission to edit orders which bill cancelled without confirmation.", Permission.CAN_CANCEL_BILL);
                    // CheckPermission either throws or passes. Once it passes, later mismatches
                    // would only check the same permission again, so the loop stops after one
                    // check.
                    break;
                }
            }
        }

        /// <summary>
        /// The branches are exclusive and tested in order. A delivery builder needs only
        /// CAN_EDIT_DELIVERY, even when its waiter is this user. A reserve with no waiter needs
        /// CAN_EDIT_RESERVES. Another user's order needs CAN_ACCESS_OTHERS_TABLES, but only in a
        /// section where waiters cannot open others' orders. In every other case either
        /// CAN_HAVE_ORDERS or CAN_ACCESS_OTHERS_TABLES is enough.
        /// </summary>
        public static void CheckOrderAccessPermissions(IBaseOrder order, [NotNull] IUser user)
        {
            if (order is IDeliveryOrderBuilder)
                CheckPermission(user, "Access denied. User must have {0} permission to edit delivery orders.", Permission.CAN_EDIT_DELIVERY);
            else if (order.ReserveId != Guid.Empty && order.Waiter == null)
                CheckPermission(user, "Access denied. User must have {0} permission to edit banquet orders.", Permission.CAN_EDIT_RESERVES);
            else if(order.Waiter != user && !order.RestaurantSection.WaiterCanOpenOthersOrders)
                CheckPermission(user, "Access denied. User must have {0} permission to edit orders of other users.", Permission.CAN_ACCESS_OTHERS_TABLES);
            else
                CheckPermission(user, PermissionsCheckMode.Any, "Access denied. User must have {0} or {1} permission to edit orders.", Permission.CAN_HAVE_ORDERS, Permission.CAN_ACCESS_OTHERS_TABLES);
        }

        internal static void CheckReserveEditPermission(IUser user)
        {
            CheckPermission(user, "Access denied. User must have {0} permission to edit reserves and banquets.", Permission.CAN_EDIT_RESERVES);
        }

        internal static void CheckPermission(IUser user, string messageFormat, Permission permission)
        {
            CheckPermission(user, PermissionsCheckMode.All, messageFormat, permission);
        }

        /// <summary>
        /// The message format gets each permission's local name as a positional argument, so {0}
        /// and {1} follow the order in which the permissions are passed. The exception carries
        /// codes and local names in that same order.
        /// </summary>
        internal static void CheckPermission(IUser user, PermissionsCheckMode checkMode, string messageFormat, params Permission[] permissions)
        {
            if (!user.Allowed(checkMode, permissions))
            {
                throw new PermissionDeniedException(
                    string.Format(messageFormat, permissions.Select(p => p.LocalName).ToArray()),
                    permissions.Select(p => p.Code).ToArray(),
                    permissions.Select(p => p.LocalName).ToArray());
            }
        }

        /// <summary>
        /// Builds the text from the actions' runtime type names, joined by a comma and a space. For
        /// example, two actions of types A and B give "A, B".
        /// </summary>
        private static void CheckPermission(IUser user, Permission permission, IEnumerable<IEditActionBase> actions)
        {
            CheckPermission(user, permission, string.Join(", ", actions.Select(a => a.GetType().Name).ToArray()));
        }

        internal static void CheckPermission(IUser user, Permission permission, [InvokerParameterName] string actions)
        {
            if (!user.Allowed(permission))
            {
                throw new PermissionDeniedException("Actions " + actions + " require permission " + permission.LocalName + ".",
                    new[] { permission.Code }, new[] { permission.LocalName });
            }
        }
        #endregion

        /// <summary>
        /// Amount must be from 1 to 99 inclusive. When a payable part is given, it must be from 0
        /// to amount. For example, amount 3 with payable 4 fails, while amount 3 with payable null
        /// passes without further checks.
        /// </summary>
        internal static void PreCheckModifierAmount(int amount, int? payableAmount)
        {
            if (amount <= 0)
                throw new ArgumentOutOfRangeException("amount", amount, "Modifier amount must be greater than zero.");
            if (amount > 99)
                throw new ArgumentOutOfRangeException("amount", amount, string.Format("Modifier amount cannot be greater than {0}.", 99));

            if(!payableAmount.HasValue) return;
            if(payableAmount < 0)
                throw new ArgumentOutOfRangeException("payableAmount", payableAmount, "Payable part of the modifier amount must be equal to or greater than zero.");
            if (payableAmount > amount)
                throw new ArgumentOutOfRangeException("payableAmount", payableAmount, $"Payable part of the modifier amount cannot be greater than its whole amount ({amount}).");
        }

        /// <summary>
        /// No limit applies when the modifier amount is independent of its parent. Otherwise the
        /// product amount × modifier amount must not exceed 98999.901. For example, 99 × 1000 =
        /// 99000 fails, while 99 × 999.999 = 98999.901 passes because the bound is inclusive.
        /// </summary>
        internal static void CheckModifierAmount(decimal productAmount, IChoiceBindingEntryBuilder modifier, int amount)
        {
            if (modifier.IsAmountIndependentOfParentAmount())
                return;

            var totalAmount = amount * productAmount;
            if (totalAmount <= 98999.901m)
                return;

            throw new ArgumentOutOfRangeException("amount", amount,
                $"Total modifier amount cannot be greater than {98999.901m}. " +
                $"Amount of “{modifier.GetEntryName()}” ({modifier.Id}) modifier depends on its parent amount, " +
                $"so total amount is (modifier amount × product amount) = ({amount} × {productAmount}) = {totalAmount}.");
        }

        /// <summary>
        /// Both SqlDateTime bounds are inclusive. The rejected value is reported in round-trip "O"
        /// format, so its full precision is visible.
        /// </summary>
        internal static void CheckDateTimeIsSqlCompatible(DateTime dateTime, string argumentName)
        {
            if (dateTime < SqlDateTime.MinValue.Value)
                throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O"), string.Format("Date must be convertible to sql datetime and therefore cannot be less than SqlDateTime.MinValue ({0:O})", SqlDateTime.MinValue.Value));
            if (dateTime > SqlDateTime.MaxValue.Value)
                throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O"), string.Format("Date must be convertible to sql datetime and therefore cannot be greater than SqlDateTime.MaxValue ({0:O})", SqlDateTime.MaxValue.Value));
        }

        /// <summary>
        /// Rejects only a type that is automatic, not manual and not applicable by card number. If
        /// it is manual or applicable by card number, it passes.
        /// </summary>
        internal static void CheckDiscountIsNotFullyAutomatic(IBaseDiscountType discountType)
        {
            if (discountType.IsAutomatic && !discountType.IsManual && !discountType.CanApplyByCardNumber)
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): discount can be added only automatically.", discountType.Name, discountType.Id);
        }

        internal static void CheckDiscountIsNotFlyer(IBaseDiscountType discountType)
        {
            if (discountType is IFlyerDiscountType)
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): flyer discounts are not supported.", discountType.Name, discountType.Id);
        }

        internal static void CheckDiscountIsNotServiceFee(IBaseDiscountType discountType)
        {
            if (discountType is IServiceFeeDiscountType)
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): service fee discounts are not supported.", discountType.Name, discountType.Id);
        }

        /// <summary>
        /// This check and CheckDiscountIsFlexible are complements. Adding without a sum needs a
        /// non-flexible type, and adding with a sum needs a flexible one.
        /// </summary>
        internal static void CheckDiscountIsNotFlexible(IBaseDiscountType discountType)
        {
            if (discountType.DiscountByFlexibleSum())
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): flexible sum discounts should be added with sum.", discountType.Name, discountType.Id);
        }

        /// <summary>
        /// The sum must be above zero and at most 9999999999999999999. It must also already be
        /// rounded to the currency settings. The type check runs first, so a wrong type is reported
        /// even when the sum is also invalid.
        /// </summary>
        internal static void CheckDiscountIsFlexible(IBaseDiscountType discountType, decimal sum)
        {
            if (!discountType.DiscountByFlexibleSum())
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): only flexible sum discounts can be added with sum.", discountType.Name, discountType.Id);
            if (sum <= 0)
                throw new ArgumentOutOfRangeException("sum", sum, "Discount sum must be greater than zero.");
            if (sum > 9999999999999999999m)
                throw new ArgumentOutOfRangeException("sum", sum, string.Format("Discount sum cannot be greater than {0}.", 9999999999999999999m));
            CheckPriceForCurrencySettings(sum, "sum");
        }

        internal static void CheckAssignPriceCategoryByCardPermission(IUser user)
        {
            CheckPermission(user, PermissionsCheckMode.All, "Access denied. User must have {0} or {1} permission to assign price category by card number.", Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD, Permission.CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER);
        }

        internal static void CheckAddDiscountPermission(IUser user)
        {
            CheckPermission(user, "Access denied. User must have {0} permission to add discount.", Permission.CAN_INCREASE_AND_DISCOUNT);
        }

        internal static void CheckDeleteExternalPaymentPermission(IUser user)
        {
            CheckPermission(user, "Access denied. User must have {0} permission to delete external payment item.", Permission.CAN_DELETE_EXTERNAL_PAYMENTS);
        }

        /// <summary>
        /// Checks run in this order: active, applicable to the order's section, applicable to the
        /// order's service type. Each failure carries the discount type id.
        /// </summary>
        internal static void CheckDiscountIsActiveAndApplicable(IBaseDiscountType discountType, IBaseOrder order)
        {
            if (!discountType.IsActive())
                throw new EntityUsingException(discountType.Id, "discountType (Id = {0}, Name = {1}) is not active.", discountType.Id, discountType.Name);
            if (!discountType.CanApplyFor(order.RestaurantSection))
                throw new EntityUsingException(discountType.Id,
                    "discountType (Id = {0}, Name = {1}) is not active at section {2} (Id = {3}).", discountType.Id, discountType.Name, order.RestaurantSection.Name,
                    order.RestaurantSection.Id);
            if (!discountType.CanApplyFor(order.GetOrderServiceType()))
                throw new EntityUsingException(discountType.Id,
                    "discountType (Id = {0}, Name = {1}) is not active for order's service type {2}.", discountType.Id, discountType.Name, order.GetOrderServiceType());
        }

        /// <summary>
        /// The card must have a type. That type must be a card type that can be applied by card
        /// number, and the given number must match the card. The type is checked for null first
        /// because the next check reads its properties.
        /// </summary>
        internal static void CheckCanAddDiscountByCard(IDiscountCard discountCard, string cardNumber)
        {
            if (discountCard.Type == null)
                throw new EntityUsingException(discountCard.Id, "Cannot add discount by card " + discountCard.Card + " because it hasn't associated discount type.");
            if(!discountCard.Type.IsCard || !discountCard.Type.CanApplyByCardNumber)
                throw new EntityUsingException(discountCard.Id, string.Format("discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number", discountCard.Type.Id, discountCard.Type.Name));
            if (!discountCard.IsMatch(cardNumber))
                throw new EntityUsingException(discountCard.Id, string.Format("Card number {0} is not matched to card info Id = {1}", cardNumber, discountCard.Id));
        }

        /// <summary>
        /// The limit is 5000, measured with NullSafeLength.
        /// </summary>
        public static void CheckPaymentItemCustomData(string customData)
        {
            if (customData.NullSafeLength() > 5000)
                throw new ArgumentException("Object to store is too large.", "customData");
        }

        /// <summary>
        /// Null means no predefined price and is accepted. Any given value must be from 0 to
        /// 9999999999999999999 and already rounded to the currency settings.
        /// </summary>
        public static void CheckPredefinedPrice(decimal? predefinedPrice)
        {
            if (!predefinedPrice.HasValue) return;
            if (predefinedPrice.Value < 0)
                throw new ArgumentOutOfRangeException("predefinedPrice", predefinedPrice, "Predefined price cannot be negative.");
            if (predefinedPrice.Value > 9999999999999999999m)
                throw new ArgumentOutOfRangeException("predefinedPrice", predefinedPrice, string.Format("Predefined price cannot be greater than {0}", 9999999999999999999m));
            CheckPriceForCurrencySettings(predefinedPrice.Value, "predefinedPrice");
        }

        /// <summary>
        /// Collects order item ids named by any discount entry that match neither an order item nor
        /// an included child. Except also removes duplicates, so each missing id appears once in
        /// the message.
        /// </summary>
        public static void CheckCanAddBraratroCardDiscount(IBaseOrder order, IReadOnlyCollection<BraratroCardDiscount> discounts)
        {
            var nonExistentOrderItems = discounts
                .SelectMany(d => d.Discounts)
                .Select(di => di.OrderItemId)
                .Except(order.Items.WithIncludedChildren().Select(oi => oi.Id))
                .ToList();

            if (nonExistentOrderItems.Any())
                throw new ConstraintViolationException("Order doesn't contain items with id: {0}.", string.Join(",", nonExistentOrderItems));
        }

        public static void BraratroCardIsEnabled()
        {
            if (!Services.BraratroCard51.IsEnabled)
                throw new ConstraintViolationException("braratroCard is not enabled. Check settings.");
        }

        /// <summary>
        /// Passes only when currency rounding leaves the value unchanged. For example, if the
        /// settings round to 0.01, 10.005 differs from its rounded value and fails, while 10.01
        /// passes.
        /// </summary>
        private static void CheckPriceForCurrencySettings(decimal price, string argumentName)
        {
            if (price - CurrencyHelper.CurrencySpecificMoneyRound(price, false) != 0)
                throw new ArgumentOutOfRangeException(argumentName, price, $"Sum {price} doesn't fit for the currency settings.");
        }

        /// <summary>
        /// Compares against default(T), which is Guid.Empty for Guid collections, 0 for numbers and
        /// null for reference types. A null default formats as empty text in the message.
        /// </summary>
        internal static void CheckCollectionDoesNotContainDefaultValues<T>(IEnumerable<T> collection, string collectionName)
        {
            if (collection.Contains(default(T)))
                throw new ArgumentOutOfRangeException(String.Format("{0} collection cannot contain {1}", collectionName, default(T)));
        }

        internal static void CheckCollectionDoesNotContainDuplicates<T>(IEnumerable<T> collection, string collectionName)
        {
            if (collection.HasDuplicates())
                throw new ArgumentOutOfRangeException(collectionName + " collection cannot contain duplicates");
        }

        /// <summary>
        /// Only the first deleted table found is reported, by its number and id.
        /// </summary>
        internal static void CheckTablesAreNotDeleted(IEnumerable<ITable> tables, string operationName)
        {
            ITable deletedTable = tables.FirstOrDefault(table => table.Deleted);
            if (deletedTable != null)
                throw new EntityUsingException(deletedTable.Id,
                    String.Format("Table #{0} is deleted and can't be used for {1} action.", deletedTable.Num, operationName));
        }

        internal static void CheckSearchQuery(string query)
        {
            PrecheckStringPropertyConstraints(query, "query", false, 200);
        }

        /// <summary>
        /// A register is required even when there is no info to check. Null info then returns with
        /// nothing else checked. Each filled contact field needs matching register support, tested
        /// in the order phone, email, settlement place.
        /// </summary>
        internal static void CheckChequeAdditionalInfo(ICashRegister cashRegister, ChequeAdditionalInfo info)
        {
            if (cashRegister == null)
                throw new ArgumentNullException("cashRegister");

            if (info == null)
                return;

            if (!info.Phone.IsNullOrEmpty() && !cashRegister.IsSmsSendingSupported())
                throw new ConstraintViolationException($"Cash register “{cashRegister.Name}” #{cashRegister.Number} doesn't support sms sending.");
            
            if (!info.Email.IsNullOrEmpty() && !cashRegister.IsEmailSendingSupported())
                throw new ConstraintViolationException($"Cash register “{cashRegister.Name}” #{cashRegister.Number} doesn't support email sending.");
            
            if (!info.SettlementPlace.IsNullOrEmpty() && !cashRegister.IsSettlementPlaceSupported())
                throw new ConstraintViolationException($"Cash register “{cashRegister.Name}” #{cashRegister.Number} doesn't support settlement place in a cheque.");
        }

        #region Checks of actions' payload

        /// <summary>
        /// Both arguments are checked before the context is built. The context holds the user, the
        /// allowed operations and the lock list that LockEntities fills.
        /// </summary>
        public EditSessionWriter([NotNull] IUser user, [NotNull] EditSession editSession, LicensableOperations allowedOperations)
        {
            if (user == null)
                throw new ArgumentNullException("user");

            if (editSession == null)
                throw new ArgumentNullException("editSession");

            context = new SessionContext(user, allowedOperations);
            session = editSession;
        }

        /// <summary>
        /// An empty session is rejected before any action is examined. Payload checks run before
        /// permission checks.
        /// </summary>
        public void PreCheckEditSession()
        {
            if (session.Actions.Count == 0)
                throw new InvalidOperationException("Edit session is empty. At least one action must be executed in session to submit.");

            PreCheckActions();
            PreCheckActionsPermissions();
        }

        public void CheckEditSession()
        {
            CheckEntitiesStubs();
        }

        public void PostCheckEditSession()
        {
            CheckMultipleOrdersOnTable();
            CheckOrdersHaveGuests();
            CheckCompoundItemsHavePrimaryComponents();
            CheckModifiers();
            CheckReserveWithOrdersConstraints();
            CheckOrdersTypes();
            CheckDeliveriesPropertyAndOrderTypes();
            CheckDeliveriesStatusAndTimeConstraints();
        }

        /// <summary>
        /// Ids from the actions' GetLockableEntitiesIds are removed from the created-or-updated set
        /// and then appended again. They are resolved with Get instead of TryGet and are not
        /// filtered for null. Other ids that TryGet cannot resolve are dropped. Each id appears at
        /// most once in the result.
        /// </summary>
        private ILockable[] GetLockableEntities()
        {
            var entitiesToSkip = session.Actions.SelectMany(a => a.GetLockableEntitiesIds()).Distinct().ToList();
            return
                GetCreateOrUpdateEntitiesImpl()
                .Distinct()
                .Except(entitiesToSkip)
                .Select(id => Services.FrontEntities.TryGet<IFrontEntity>(id))
                .Where(entity => entity != null)
                .Concat(entitiesToSkip.Select(id => Services.FrontEntities.Get<IFrontEntity>(id)))
                .Cast<ILockable>()
                .ToArray();
        }

        /// <summary>
        /// Takes no lock when there is nothing to lock. On failure it throws with the terminal name
        /// and, when known, the user holding the lock, projected to the API user type. On success
        /// the holder is stored in the context for ExtractLocks.
        /// </summary>
        public void LockEntities([NotNull] ILockedObjectsToken lockedObjectsToken)
        {
            if (lockedObjectsToken == null)
                throw new ArgumentNullException("lockedObjectsToken");

            var entitiesToLock = GetLockableEntities();
            if (!entitiesToLock.Any())
                return;

            IDetailedLockHolder result = Services.Locks.GetDetailedLock(lockedObjectsToken, entitiesToLock);
            if (result.LockHolder.IsSuccessLock == false)
            {
                // The null case stays null instead of calling the projector, so a lock with no
                // known user still yields an exception.
                var lockedUser = result.LockedUser == null ? (IxteMex.Api.Data.Security.IUser)null : new Projector().CreateFrom(result.LockedUser);

                throw new EntityAlreadyInUseException(
                    "One or more objects used in edit session are already in use.",
                    result.LockedTerminalName, lockedUser);
            }

            context.LocksOnEntities.Add(result.LockHolder);
        }

        /// <summary>
        /// Copies the list before clearing it, so the caller keeps the holders. A second call
        /// returns an empty collection until LockEntities adds more.
        /// </summary>
        public IReadOnlyCollection<ILockHolder> ExtractLocks()
        {
            var result = context.LocksOnEntities.ToList();
            context.LocksOnEntities.Clear();
            return result;
        }

        #endregion
    }
}
