/*
 * Validates, locks, writes and saves the actions of one edit session against the cash server
 * services. The pre-checks reject an empty session and test each required permission once, and
 * LockEntities locks the entities the actions reference, create or update. WriteChanges runs the
 * actions in order and records their results in actionNumbersToCreatedApiEntities. Submit saves
 * the changed entities under the token built from the locks taken, then resolves those recorded
 * results against what was saved. Dispose releases the session and every lock holder; the static
 * Check and Convert helpers throw on bad input or map stubs to builders.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common.Currency;
using IxteMex.Api.V5.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.DataTransferObjects;
using IxteMexApiV5::IxteMex.Api.V5.Exceptions;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;
using IxteMex.Api.Licensing;
using Address = Brarovo.CashServer.Services.Data.Address;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IOrderCombo = IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrderCombo;
using IOrderGuestItem = IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrderGuestItem;
using IOrderProductItem = IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrderProductItem;
using IOrderRootItem = IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrderRootItem;
using AddressDto = IxteMexApiV5::IxteMex.Api.V5.Data.DataTransferObjects.AddressDto;

namespace IxteMex.Api.V5.Editors
{
    internal sealed partial class EditSessionWriter : IDisposable
    {
        /// <summary>
        /// Keyed by action number and handed to every action in WriteChanges. GetSubmittedEntities
        /// resolves each entry against the saved entities, so an action that adds no entry returns
        /// nothing to the caller.
        /// </summary>
        private readonly Dictionary<int, IActionResult> actionNumbersToCreatedApiEntities = new ();

        public EditSessionWriter(IUser user, EditSession editSession, LicensableOperations allowedOperations, ILockedObjectsToken lockedObjectsToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            if (editSession == null)
                throw new ArgumentNullException(nameof(editSession));
            if (lockedObjectsToken == null)
                throw new ArgumentNullException(nameof(lockedObjectsToken));
            
            // The context carries the user, the allowed operations, the cached entity builders and
            // the lock holders, and is shared with every action in WriteChanges.
            context = new SessionContext(user, allowedOperations);
            session = editSession;
            this.lockedObjectsToken = lockedObjectsToken;
        }

        /// <summary>
        /// A modifier whose amount is independent of its parent is not limited here. Otherwise the
        /// limit applies to amount × productAmount, capped at 98999.901. For example, 2 × 3.5 = 7
        /// passes, while 100 × 1000 = 100000 throws.
        /// </summary>
        internal static void CheckModifierAmount(decimal productAmount, IChoiceBindingEntryBuilder modifier, int amount)
        {
            const decimal totalAmountMax = 98999901m / 1000;

            if (modifier.IsAmountIndependentOfParentAmount())
                return;

            var totalAmount = amount * productAmount;
            if (totalAmount > totalAmountMax)
            {
                var message = $"Total modifier amount cannot be greater than {totalAmountMax}. " +
                              $"Amount of “{modifier.GetEntryName()}” ({modifier.Id}) modifier depends on its parent amount, " +
                              $"so total amount is (modifier amount × product amount) = ({amount} × {productAmount}) = {totalAmount}.";
                throw new ArgumentOutOfRangeException(nameof(amount), amount, message);
            }
        }

        /// <summary>
        /// Both bounds come from SqlDateTime, so a value such as DateTime.MinValue is rejected
        /// before it reaches the database. The offending value is reported in round-trip "O"
        /// format.
        /// </summary>
        internal static void CheckDateTimeIsSqlCompatible(DateTime dateTime, string argumentName)
        {
            if (dateTime < SqlDateTime.MinValue.Value)
                throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O"), $"Date must be convertible to sql datetime and therefore cannot be less than SqlDateTime.MinValue ({SqlDateTime.MinValue.Value:O})");
            if (dateTime > SqlDateTime.MaxValue.Value)
                throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O"), $"Date must be convertible to sql datetime and therefore cannot be greater than SqlDateTime.MaxValue ({SqlDateTime.MaxValue.Value:O})");
        }

        /// <summary>
        /// Only a type that is automatic and can be applied neither manually nor by card number is
        /// rejected. An automatic type that is also manual passes.
        /// </summary>
        internal static void CheckDiscountIsNotFullyAutomatic(IBaseDiscountType discountType)
        {
            if (discountType.IsAutomatic && !discountType.IsManual && !discountType.CanApplyByCardNumber)
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): discount can be added only automatically.",
                    discountType.Name, discountType.Id);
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

        internal static void CheckDiscountIsNotFlexible(IBaseDiscountType discountType)
        {
            if (discountType.DiscountByFlexibleSum())
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): flexible sum discounts should be added with sum.",
                    discountType.Name, discountType.Id);
        }

        /// <summary>
        /// The checks run in this order: the type must use a flexible sum, then sum must be above
        /// zero, then at or below the limit, then unchanged by currency rounding. A zero or
        /// negative sum gives a ConstraintViolationException, while an oversized or badly rounded
        /// one gives an ArgumentOutOfRangeException.
        /// </summary>
        internal static void CheckDiscountIsFlexible(IBaseDiscountType discountType, decimal sum)
        {
            if (!discountType.DiscountByFlexibleSum())
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): only flexible sum discounts can be added with sum.",
                    discountType.Name, discountType.Id);
            if (sum <= 0)
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}) with sum '{2}': sum should be greater than zero.", discountType.Name, discountType.Id, sum);
            if (sum > 9999999999999999999m)
                throw new ArgumentOutOfRangeException(nameof(sum), sum, $"Discount sum cannot be greater than {9999999999999999999m}.");
            CheckPriceForCurrencySettings(sum, nameof(sum));
        }

        /// <summary>
        /// PermissionsCheckMode.Any means either of the two permissions is enough.
        /// </summary>
        internal static void CheckAssignPriceCategoryByCardPermission(IUser user)
        {
            CheckPermission(
                user,
                Brarovo.CashServer.Services.PermissionsCheckMode.Any,
                "Access denied. User must have {0} or {1} permission to assign price category by card number.",
                Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD,
                Permission.CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER);
        }

        internal static void CheckAddDiscountPermission(IUser user)
        {
            CheckPermission(user, "Access denied. User must have {0} permission to add discount.", Permission.CAN_INCREASE_AND_DISCOUNT);
        }

        /// <summary>
        /// The type is tested for being active, then for the order's restaurant section, then for
        /// the order's service type. Only the first failing test is reported.
        /// </summary>
        internal static void CheckDiscountIsActiveAndApplicable(IBaseDiscountType discountType, IBaseOrder order)
        {
            if (!discountType.IsActive())
                throw new EntityUsingException(discountType.Id, "discountType (Id = {0}, Name = {1}) is not active.", discountType.Id, discountType.Name);
            if (!discountType.CanApplyFor(order.RestaurantSection))
                throw new EntityUsingException(discountType.Id, "discountType (Id = {0}, Name = {1}) is not active at section {2} (Id = {3}).",
                    discountType.Id, discountType.Name, order.RestaurantSection.Name, order.RestaurantSection.Id);
            if (!discountType.CanApplyFor(order.GetOrderServiceType()))
                throw new EntityUsingException(discountType.Id, "discountType (Id = {0}, Name = {1}) is not active for order's service type {2}.",
                    discountType.Id, discountType.Name, order.GetOrderServiceType());
        }

        internal static void CheckCanAddDiscountByCard(IDiscountCard discountCard, string cardNumber)
        {
            // Type is checked for null first because the next two checks read its members.
            if (discountCard.Type == null)
                throw new EntityUsingException(discountCard.Id, "Cannot add discount by card " + discountCard.Card + " because it hasn't associated discount type.");
            if (!discountCard.Type.IsCard || !discountCard.Type.CanApplyByCardNumber)
                throw new EntityUsingException(discountCard.Id, $"discountCard.Type (Id = {discountCard.Type.Id}, Name = {discountCard.Type.Name}) cannot be applied by card number");
            if (!discountCard.IsMatch(cardNumber))
                throw new EntityUsingException(discountCard.Id, $"Card number {cardNumber} is not matched to card info Id = {discountCard.Id}");
        }

        /// <summary>
        /// Length is counted in string characters, and up to 5000 is accepted.
        /// </summary>
        public static void CheckPaymentItemCustomData(string customData)
        {
            const int maxLength = 5000;

            if (customData.NullSafeLength() > maxLength)
                throw new ArgumentException("Object to store is too large.", nameof(customData));
        }

        /// <summary>
        /// A null price means no predefined price and passes. Zero is allowed, negatives and values
        /// over the cap are rejected, and the value must then survive currency rounding.
        /// </summary>
        public static void CheckPredefinedPrice(decimal? predefinedPrice)
        {
            const decimal maxPrice = 9999999999999999999m;

            if (predefinedPrice == null)
                return;

            if (predefinedPrice < 0)
                throw new ArgumentOutOfRangeException(nameof(predefinedPrice), predefinedPrice, "Predefined price cannot be negative.");

            if (predefinedPrice > maxPrice)
                throw new ArgumentOutOfRangeException(nameof(predefinedPrice), predefinedPrice, $"Predefined price cannot be greater than {maxPrice}");

            CheckPriceForCurrencySettings(predefinedPrice.Value, nameof(predefinedPrice));
        }

        /// <summary>
        /// A price passes only if CurrencySpecificMoneyRound returns it unchanged. Any digits the
        /// currency settings would round away make it fail.
        /// </summary>
        private static void CheckPriceForCurrencySettings(decimal price, string argumentName)
        {
            if (price - CurrencyHelper.CurrencySpecificMoneyRound(price) != 0)
                throw new ArgumentOutOfRangeException(argumentName, price, $"Sum {price} doesn't fit for the currency settings.");
        }

        /// <summary>
        /// default(T) is null for reference types and the zero value for value types. This means 0
        /// for int and Guid.Empty for Guid.
        /// </summary>
        internal static void CheckCollectionDoesNotContainDefaultValues<T>(IEnumerable<T> collection, string collectionName)
        {
            if (collection.Contains(default(T)!))
                throw new ArgumentOutOfRangeException($"{collectionName} collection cannot contain {default(T)}");
        }

        /// <summary>
        /// Only reports that a repeated element exists, not which one.
        /// </summary>
        internal static void CheckCollectionDoesNotContainDuplicates<T>(IEnumerable<T> collection, string collectionName)
        {
            if (collection.HasDuplicates())
                throw new ArgumentOutOfRangeException(collectionName + " collection cannot contain duplicates");
        }

        /// <summary>
        /// Only the first deleted table found is reported, by its number.
        /// </summary>
        internal static void CheckTablesAreNotDeleted(IEnumerable<ITable> tables, string operationName)
        {
            var deletedTable = tables.FirstOrDefault(table => table.Deleted);
            if (deletedTable != null)
                throw new EntityUsingException(deletedTable.Id, $"Table #{deletedTable.Num} is deleted and can't be used for {operationName} action.");
        }

        /// <summary>
        /// An empty session is rejected before any action-level check runs.
        /// </summary>
        public void PreCheckEditSession()
        {
            if (session.Actions.Count == 0)
                throw new InvalidOperationException("Edit session is empty. At least one action must be executed in session to submit.");
            
            PreCheckActions();
            // Permissions are checked after the per-action pre-checks, so an action that fails its
            // own pre-check is reported before any permission failure.
            PreCheckActionsPermissions();
        }

        public void CheckEditSession()
        {
            CheckEntitiesStubs();
        }

        /// <summary>
        /// Runs cross-entity constraint checks in this fixed order. The first check that throws
        /// stops the rest.
        /// </summary>
        public void PostCheckEditSession()
        {
            CheckMultipleOrdersOnTable();
            CheckOrdersHaveGuests();
            CheckCompoundItemsHavePrimaryComponents();
            CheckModifiers();
            CheckReserveWithOrdersConstraints();
            CheckOrdersTypes();
            CheckDeliveriesStatusAndTimeConstraints();
        }

        /// <summary>
        /// Ids referenced by the actions are fetched with Get, while ids the session creates or
        /// updates are fetched with TryGet and dropped when absent. Referenced ids are excluded
        /// from the second set so no entity appears twice. For example, referenced {A, B} with
        /// created or updated {B, C, D}, where D does not exist yet, yields [C, A, B]. Every result
        /// is cast to ILockable, so a non-lockable entity throws InvalidCastException.
        /// </summary>
        public ILockable[] GetLockableEntities()
        {
            var referencedEntityIds = session.Actions.SelectMany(a => a.GetLockableEntitiesIds()).Distinct().ToList();
            var entitiesForRead = GetCreateOrUpdateEntitiesImpl().Distinct()
                .Except(referencedEntityIds).Select(id => Services.FrontEntities.TryGet<IFrontEntity>(id)).Where(entity => entity != null)
                .Concat(referencedEntityIds.Select(id => Services.FrontEntities.Get<IFrontEntity>(id)));
            return entitiesForRead.Cast<ILockable>().ToArray();
        }

        public void LockEntities()
        {
            ILockable[] lockableEntities = GetLockableEntities();
            
            // With nothing to lock, no lock is requested and no holder is added.
            if (lockableEntities.Length == 0)
                return;

            var lockHolder = Services.Locks.GetDetailedLock(lockedObjectsToken, lockableEntities);
            if (!lockHolder.LockHolder.IsSuccessLock)
            {
                // The holding user is projected only when the lock result names one; otherwise the
                // exception carries null.
                var lockedUser = lockHolder.LockedUser != null
                                     ? new Projector().CreateFrom(lockHolder.LockedUser)
                                     : null;
                throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.",
                                                      lockHolder.LockedTerminalName, lockedUser);
            }

            // Stored holders feed the token used by Submit and are released in Dispose.
            context.LocksOnEntities.Add(lockHolder.LockHolder);
        }

        /// <summary>
        /// Common entities are saved before front entities, and each save call is skipped when its
        /// collection is empty. Front entities are saved with the token combined from the locks
        /// taken in LockEntities.
        /// </summary>
        public ISubmittedEntities Submit()
        {
            var commonEntitiesToSave = context.CachedEntities.GetChangedCommonEntities();
            if (commonEntitiesToSave.Count > 0)
                Services.CommonEntities.Save(commonEntitiesToSave);
            
            var frontEntitiesToSave = context.CachedEntities.GetChangedFrontEntities();
            if (frontEntitiesToSave.Count > 0)
                Services.FrontEntities.Save(true, GetLockedObjectsToken(context), frontEntitiesToSave);
            
            return GetSubmittedEntities(frontEntitiesToSave, commonEntitiesToSave);
        }

        /// <summary>
        /// The session is disposed before the lock holders are released.
        /// </summary>
        public void Dispose()
        {
            session.Dispose();
            context.LocksOnEntities.Dispose();
        }

        /// <summary>
        /// Each recorded action result is resolved from the changed entities through one shared
        /// projector, and null results are dropped. Revisions map synchronized front entities to
        /// SyncRevision and common entities to LocalRevision. Dictionary.Add throws if a common
        /// entity shares an id with a front entity already added.
        /// </summary>
        private ISubmittedEntities GetSubmittedEntities(IReadOnlyCollection<IFrontEntity> changedFrontEntities, IReadOnlyCollection<ICommonEntity> changedCommonEntities)
        {
            var projector = new Projector();
            var changedEntities = changedFrontEntities.Concat<IEntity>(changedCommonEntities);

            var actionNumberEntities = actionNumbersToCreatedApiEntities
                .Select(kvp => new { ActionNumber = kvp.Key, Entity = kvp.Value.GetResult(projector, changedEntities) })
                .Where(kvp => kvp.Entity != null).ToDictionary(kvp => kvp.ActionNumber, kvp => kvp.Entity);

            var changedEntityRevisions = changedFrontEntities.OfType<ISynchronizedFrontEntity>().ToDictionary(entity => entity.Id, entity => entity.SyncRevision);
            changedCommonEntities.ForEach(entity => changedEntityRevisions.Add(entity.Id, entity.LocalRevision));

            return new SubmittedEntities(actionNumberEntities, session.Number, changedEntityRevisions);
        }

        /// <summary>
        /// Every access returns the current ServiceFactory.Instance.
        /// </summary>
        private static IServiceFactory Services
        {
            get { return ServiceFactory.Instance; }
        }

        internal static Address ConvertAddress(AddressDto address)
        {
            if (address == null)
                throw new ArgumentNullException(nameof(address));

            // No RegionId or an empty one means no region, so the address gets a null region and nothing is
            // looked up; the address is not the client's main one, as V10's conversion gives it.
            IRegion region = address.RegionId.GetValueOrDefault() == Guid.Empty ? null : Services.ServerEntities.Get<IRegion>(address.RegionId.Value);

            return new Address(address.House, address.Building, address.Flat, address.Entrance, address.Floor, address.Doorphone, address.Index, address.ExternalCartographyId, address.AdditionalInfo, address.StreetId, region, false);
        }

        /// <summary>
        /// Joins the LockedObjects of every lock holder in the context into one token. Entries that
        /// are not ILockHolder make the cast throw.
        /// </summary>
        internal static ILockedObjectsToken GetLockedObjectsToken(SessionContext context)
        {
            return context.LocksOnEntities.Cast<ILockHolder>().Select(l => l.LockedObjects).Concat();
        }

        /// <summary>
        /// Pairs each action with each permission it requires, then groups by permission. Each
        /// permission is checked once, with all the actions that need it. For example, two actions
        /// needing P and one needing Q give two checks.
        /// </summary>
        private void PreCheckActionsPermissions()
        {
            session.Actions.SelectMany(action => action.GetRequiredPermissions().Select(permission => new { action, permission }))
                .GroupBy(a => a.permission, a => a.action).ForEach(
                    actionsByPermission => { CheckPermission(context.User, actionsByPermission.Key, actionsByPermission); });
        }

        /// <summary>
        /// Actions run in session order, and each receives its index as its action number. The
        /// shared referencedActionResults dictionary lets a later action use an earlier action's
        /// result, so reordering actions can break those references.
        /// </summary>
        public void WriteChanges()
        {
            var referencedActionResults = new Dictionary<int, object>();
            for (int i = 0; i < session.Actions.Count; i++)
            {
                session.Actions[i].WriteChanges(context, referencedActionResults, actionNumbersToCreatedApiEntities, i);
            }
        }

        public void ApplyAutoChanges()
        {
            ApplyBraratroCardDiscounts();
        }

        /// <summary>
        /// Updates the session's changed orders in braratroCard (coupons and manual conditions are set on the
        /// orders; V5 queues no clients to bind, which V7's form also does here). Nothing happens when the
        /// service is off; an order braratroCard gives no result for is logged and skipped.
        /// </summary>
        private void ApplyBraratroCardDiscounts()
        {
            if (!Services.BraratroCard51.IsEnabled)
                return;

            var logger = LogFactory.Instance.GetLogger<EditSessionWriter>();
            // Delivery orders are processed before ordinary orders. Each update is awaited
            // synchronously through Result, one order at a time.
            foreach (var order in context.CachedEntities.ChangedDeliveryOrders.Concat<IBaseOrderBuilder>(context.CachedEntities.ChangedOrders))
            {
                if (Services.BraratroCard51DiscountsCaching.UpdateOrderSilent(order).Result == null)
                    logger.Warn($"Couldn't update order {order.ToLogString()} in braratroCard.");
            }
        }

        /// <summary>
        /// The stub is cast to its API interface and matched by Id among the order's guests.
        /// SingleOrDefault returns null when no guest matches and throws when more than one does.
        /// </summary>
        internal static IBaseOrderGuest ConvertOrderGuestItem(IOrderGuestItemStub guestStub, IBaseOrderBuilder order)
            => order.Guests.SingleOrDefault(g => g.Id == ((IOrderGuestItem)guestStub).Id);

        /// <summary>
        /// Matches by Id among the order's combos, with the same null and duplicate behaviour as
        /// the guest lookup.
        /// </summary>
        internal static Brarovo.CashServer.Services.Data.Orders.IOrderCombo ConvertOrderCombo(IOrderComboStub comboStub, IBaseOrderBuilder order)
            => order.Combos.SingleOrDefault(c => c.Id == ((IOrderCombo)comboStub).Id);

        /// <summary>
        /// Matches by Id among all of the order's root items.
        /// </summary>
        internal static IRootOrderItemBuilder ConvertOrderRootItem(IOrderRootItemStub entityStub, IBaseOrderBuilder order)
            => order.Items.SingleOrDefault(i => i.Id == ((IOrderRootItem)entityStub).Id);

        /// <summary>
        /// Only product items are searched, so an Id belonging to another item kind yields null.
        /// </summary>
        internal static IProductOrderItemBuilder ConvertOrderProductItem(IOrderProductItemStub entityStub, IBaseOrderBuilder order)
            => order.Items.OfType<IProductOrderItemBuilder>().SingleOrDefault(i => i.Id == ((IOrderProductItem)entityStub).Id);
    }
}
