/*
 * Validation and locking helpers for the edit session writer, which reject invalid input or state
 * by throwing ConstraintViolationException, ArgumentOutOfRangeException, InvalidOperationException
 * or EntityUsingException. The static checks work only on their arguments and global services. The
 * instance checks read the SessionContext that the constructor builds from the user and the
 * allowed operations. A session is checked in three stages: PreCheckEditSession, CheckEditSession
 * and PostCheckEditSession, with the last one running a fixed sequence of whole-session checks.
 * LockEntities gathers the entities the session touches, takes a detailed lock on them and stores
 * the lock holder in the context, and ExtractLocks later hands those holders to the caller.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Cheques;
using Brarovo.CashServer.Services.Data.Cooking;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Deliveries;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Licensing;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Data.Orders;
using Brarovo.Framework.Telemetry;
using ChequeAdditionalInfo = IxteMexApiV10::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;

using JetBrains.Annotations;
namespace IxteMex.Api.V10Preview2.Editors
{
    using IxteMexApiV10::IxteMex.Api;
    partial class EditSessionWriter
    {
        /// <summary>
        /// Checks that all discounted items belong to the order.
        /// </summary>
        /// <exception cref="ConstraintViolationException"><paramref name="order"/> doesn't contain some of the discounted items.</exception>
        public static void CheckCanAddCardLoyaltyDiscount(IBaseOrder order, IReadOnlyCollection<CardLoyaltyDiscount> discounts)
        {
            // Flattens each discount's entries to order item ids and subtracts the ids of the
            // order's items, child items included. Except also drops repeats, so a missing id
            // listed twice is reported once. For example, if the discounts name items A, B and C
            // and the order holds A and B, the result is [C].
            List<Guid> missingItemIds = discounts
                .SelectMany(d => d.Discounts)
                .Select(di => di.OrderItemId)
                .Except(order.Items.WithIncludedChildren().Select(oi => oi.Id))
                .ToList();
            if (missingItemIds.Any())
            {
                // The missing ids are joined with commas into the message.
                throw new ConstraintViolationException("Order doesn't contain items with id: {0}.", string.Join(",", missingItemIds));
            }
        }

        /// <exception cref="ConstraintViolationException">braratroCard isn't enabled.</exception>
        public static void BraratroCardIsEnabled()
        {
            // The setting is read from the global service instance on every call, so a change in
            // settings applies to the next check.
            if (!ServiceFactory.Instance.BraratroCard51.IsEnabled)
            {
                throw new ConstraintViolationException("braratroCard is not enabled. Check settings.");
            }
        }

        /// <exception cref="ArgumentOutOfRangeException"><paramref name="price"/> violate currency settings.</exception>
        private static void CheckPriceForCurrencySettings(decimal price, string argumentName)
        {
            // The price must already be rounded to the currency's rules: any nonzero difference
            // from its rounded value means it is more precise than allowed. For example, if the
            // settings round to two decimals, 1.005 differs from its rounded value and is
            // rejected, while 1.01 passes.
            if (price - CurrencyHelper.CurrencySpecificMoneyRound(price, false) != decimal.Zero)
            {
                throw new ArgumentOutOfRangeException(argumentName, price, $"Sum {price} doesn't fit for the currency settings.");
            }
        }

        /// <exception cref="ArgumentOutOfRangeException">Collection contains default value.</exception>
        internal static void CheckCollectionDoesNotContainDefaultValues<T>(IEnumerable<T> collection, string collectionName)
        {
            // Uses default equality for T, so this rejects null for reference types, Guid.Empty
            // for Guid and zero for numeric types.
            if (collection.Contains(default(T)))
            {
                throw new ArgumentOutOfRangeException($"{collectionName} collection cannot contain {default(T)}");
            }
        }

        /// <exception cref="ArgumentOutOfRangeException">Collection contains duplicates.</exception>
        internal static void CheckCollectionDoesNotContainDuplicates<T>(IEnumerable<T> collection, string collectionName)
        {
            // Rejects the collection if any value appears more than once.
            if (collection.HasDuplicates())
            {
                throw new ArgumentOutOfRangeException(collectionName + " collection cannot contain duplicates");
            }
        }

        /// <exception cref="EntityUsingException">Table is deleted.</exception>
        internal static void CheckTablesAreNotDeleted(IEnumerable<Brarovo.CashServer.Services.Data.ITable> tables, string operationName)
        {
            // Only the first deleted table is reported, and enumeration stops there.
            var table = tables.FirstOrDefault(t => t.Deleted);
            if (table != null)
            {
                throw new EntityUsingException(table.Id, $"Table #{table.Num} is deleted and can't be used for {operationName} action.");
            }
        }

        /// <exception cref="ConstraintViolationException">Search query is bigger than 200 characters.</exception>
        internal static void CheckSearchQuery(string query)
        {
            // Null, empty and whitespace-only queries are allowed; only the 200-character length
            // limit is enforced.
            PrecheckStringPropertyConstraints(query, nameof(query), checkForNullEmptyAndWhitespaces: false, maxLength: 200);
        }
        
        /// <exception cref="ConstraintViolationException"><paramref name="cashRegister"/> doesn't support sms sending or email sending or settlement place in a cheque.</exception>
        internal static void CheckChequeAdditionalInfo(ICashRegister cashRegister, ChequeAdditionalInfo info)
        {
            // The cash register is required even when there is no additional info, because this
            // check runs before the info null check.
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }
            // With no additional info, there is nothing that needs register support.
            if (info == null)
            {
                return;
            }
            
            // The phone, email and settlement place fields are checked independently in that
            // order, and the first unsupported one throws. An empty field never needs support.
            if (!info.Phone.IsNullOrEmpty() && !cashRegister.IsSmsSendingSupported())
            {
                throw new ConstraintViolationException($"Cash register “{cashRegister.Name}” #{cashRegister.Number} doesn't support sms sending.");
            }

            if (!info.Email.IsNullOrEmpty() && !cashRegister.IsEmailSendingSupported())
            {
                throw new ConstraintViolationException($"Cash register “{cashRegister.Name}” #{cashRegister.Number} doesn't support email sending.");
            }

            if (!info.SettlementPlace.IsNullOrEmpty() && !cashRegister.IsSettlementPlaceSupported())
            {
                throw new ConstraintViolationException($"Cash register “{cashRegister.Name}” #{cashRegister.Number} doesn't support settlement place in a cheque.");
            }
        }

        /// <exception cref="InvalidOperationException">Order has no assigned courier.</exception>
        internal static void CheckDeliveryCourierAssigned(IDeliveryOrderEntity order)
        {
            // Either the order's own courier or a courier from external courier service data is
            // enough. The null-conditional makes missing external data count as no courier.
            if (order.Delivery.Courier == null && order.Delivery.ExternalCourierServiceData?.Courier == null)
            {
                throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) has no assigned courier. Assign a courier using {nameof(EditSession.ChangeDeliveryCourier)}" +
                                                    $" or {nameof(IxteMexApiV10::IxteMex.Api.IOperationService.ChangeRideExternalCourier)} before sending delivery on the way.");
            }
        }

        /// <summary>
        /// Ensures that the predefined ids used in this session are not already taken by existing
        /// customers, streets, products, or any id inside existing orders. When no predefined ids
        /// were used, it returns before any lookup.
        /// </summary>
        internal void CheckUniquePredefinedId()
        {
            if (context.UsedPredefinedId.IsEmpty())
            {
                return;
            }

            // For each entity kind, the first matching entity's id is the one reported as
            // duplicated.
            var customers = Services.CommonEntities.GetCustomersByIds(context.UsedPredefinedId.Ids, true);
            if (customers.Any())
            {
                context.UsedPredefinedId.ThrowExceptionPredefinedIdDuplicated(customers.First().Id);
            }

            var streets = Services.CommonEntities.GetStreetsByIds(context.UsedPredefinedId.Ids);
            if (streets.Any())
            {
                context.UsedPredefinedId.ThrowExceptionPredefinedIdDuplicated(streets.First().Id);
            }
            
            var products = Services.ServerEntities.TryGetByIds<IProduct>(context.UsedPredefinedId.Ids);
            if (products.Any())
            {
                context.UsedPredefinedId.ThrowExceptionPredefinedIdDuplicated(products.First().Id);
            }

            // Scans every order held in front entities, so the cost grows with the number of open
            // orders.
            Services.FrontEntities.GetAll<IBaseOrderEntity>().ForEach(CheckUniquePredefinedIdInOrder);
        }

        /// <exception cref="EntityUsingException">Order can't be changed by current API client.</exception>
        private void CheckAddingOrderItems()
        {
            // Each order with items added in this session is passed, together with the added
            // elements and the session user, to the API extensions. If an extension cancels, the
            // cancellation becomes an EntityUsingException that names the order.
            foreach (var orderToAddedElements in context.OrderToAddedElements)
            {
                try
                {
                    ServiceFactory.Instance.ApiExtensions.ActionOnBeforeAddOrderItem(
                        orderToAddedElements.Key, orderToAddedElements.Value, context.User, ServiceBackgroundRunner.SilentAction);
                }
                catch (OperationCanceledException e)
                {
                    throw new EntityUsingException(orderToAddedElements.Key.Id, $"Cannot add order items. {e.Message}");
                }
            }
        }

        /// <exception cref="ConstraintViolationException">Check duplicates.</exception>
        private void CheckUniquePredefinedIdInOrder(IBaseOrder order)
        {
            // The order id, payment, combo and guest ids, the delivery id, the item ids and the
            // nested modifier and component ids are each compared against the session's used
            // predefined ids.
            context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(order.Id);

            CheckContextPredefinedIdsDuplicated(order.Payments.Select(item => item.Id));
            CheckContextPredefinedIdsDuplicated(order.Combos.Select(item => item.Id));
            CheckContextPredefinedIdsDuplicated(order.Guests.Select(item => item.Id));
            if (order is IDeliveryOrder deliveryOrder)
            {
                context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(deliveryOrder.Delivery.Id);
            }

            foreach (var item in order.Items)
            {
                context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(item.Id);

                // Product items carry their modifiers as choice binding entries and have no
                // components, so compound handling is skipped.
                if (item is IProductOrderItem productOrderItem)
                {
                    CheckContextPredefinedIdsDuplicated(productOrderItem.ChoiceBindingEntries.Select(modifier => modifier.Id));
                    continue;
                }

                // Items that are neither product nor compound items have only their own id
                // checked.
                if (!(item is ICompoundOrderItem compoundOrderItem))
                {
                    continue;
                }

                context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(compoundOrderItem.PrimaryComponent.Id);
                CheckContextPredefinedIdsDuplicated(compoundOrderItem.PrimaryComponent.Modifiers.Select(modifier => modifier.Id));
                // The secondary component is optional, while the primary component is dereferenced
                // without a null check.
                if (compoundOrderItem.SecondaryComponent != null)
                {
                    context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(compoundOrderItem.SecondaryComponent.Id);
                    CheckContextPredefinedIdsDuplicated(compoundOrderItem.SecondaryComponent.Modifiers.Select(modifier => modifier.Id));
                }
                CheckContextPredefinedIdsDuplicated(compoundOrderItem.CommonModifiers.Select(modifier => modifier.Id));
            }
        }

        /// <exception cref="ConstraintViolationException">Check duplicates.</exception>
        private void CheckContextPredefinedIdsDuplicated(IEnumerable<Guid> ids)
        {
            foreach (var id in ids)
            {
                context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(id);
            }
        }

        /// <exception cref="ConstraintViolationException">User doesn't have open personal session.</exception>
        internal static void CheckPersonalSession(Brarovo.CashServer.Services.Data.IUser user)
        {
            // Plugin-only users are exempt from the personal session requirement.
            if (!user.OnlyForPlugins && !ServiceFactory.Instance.Users.HasPersonalSession(user))
            {
                throw new ConstraintViolationException("User “{0}” doesn't have open personal session.", user.Name);
            }
        }

        /// <exception cref="InvalidOperationException">Fiscal cheque before payment is not allowed for order.</exception>
        internal static void CanPrintFiscalChequeBeforePaymentOrder(IBaseOrder order)
        {
            // Orders that don't require a fiscal cheque before payment must be closed through
            // payment instead.
            if (!order.NeedPrintFiscalChequeBeforePayment())
            {
                throw new InvalidOperationException($"Fiscal cheque before payment is not available for order {order.ToLogString()}. Use PayOrder to close the order with payment.");
            }
        }

        /// <exception cref="ConstraintViolationException">The street specified in the address doesn't exist.</exception>
        internal static void CheckAddressStreetExist(Guid streetId, [NotNull] SessionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            // An empty street id means the address names no street, so there is nothing to look
            // up.
            if (streetId == Guid.Empty)
            {
                return;
            }
            var manager = ServiceFactory.Instance.CommonEntities;
            var guidList = new List<Guid>() {streetId};
            // The lookup is for a single id, so SingleOrDefault expects at most one match.
            var street = manager.GetStreetsByIds(guidList).SingleOrDefault();
            // The street counts as existing if it is stored or is among the streets changed in
            // this session's cached entities, so a street added earlier in the same session
            // passes.
            bool isStreetExists = (street != null || context.CachedEntities.ChangedStreets.SingleOrDefault(street => street.Id == streetId) != null);
            if (!isStreetExists)
            {
                throw new ConstraintViolationException("The street specified in the address with Id = {0} does not exist.", streetId);
            }
        }

        /// <exception cref="ConstraintViolationException">Number of identifier codes + newCodesCount exceeds the Amount of product units.</exception>
        internal static void CheckExcessIdentifierCodes(IDishOrderEntry orderItem, int newCodesCount)
        {
            // A missing item or dish means there is no unit count to compare against, so the check
            // passes.
            if (orderItem == null)
            {
                return;
            }
            var dish = orderItem.Dish;
            if (dish == null)
            {
                return;
            }

            // Items sold from balance are not limited by the unit count. Items with a null code
            // list count as having no codes yet.
            if (dish.UseBalanceForSell)
            {
                return;
            }

            // Codes is a list of per-unit code lists, so this counts units that already have
            // codes. For example, with Amount 3 and two unit lists present, adding 2 gives 4 > 3
            // and throws, while adding 1 passes.
            int existingCount = orderItem.Codes?.Count ?? 0;
            if (existingCount + newCodesCount > orderItem.Amount)
            {
                throw new ConstraintViolationException("Number of identifier codes must not exceed number of product units");
            }
        }

        /// <exception cref="ConstraintViolationException">One or more identifier code Ids are not found in the order item.</exception>
        internal static void CheckIdentifierCodesExist(IDishOrderEntry orderItem, IReadOnlyCollection<Guid> identifierCodeIds)
        {
            // Flattens the per-unit code lists into a set of code ids, treating a null unit list
            // as empty. A null Codes yields an empty set, so every requested id is then missing.
            var existingCodeIds = orderItem.Codes?
                .SelectMany(codesPerUnit => codesPerUnit ?? Array.Empty<Brarovo.CashServer.Services.Data.Orders.OrderItemIdentifierCode>())
                .Select(code => code.Id)
                .ToHashSetImplicit()
                ?? new HashSet<Guid>();

            // Collects all missing ids rather than stopping at the first, so the message lists
            // each one.
            var missingIds = identifierCodeIds.Where(id => !existingCodeIds.Contains(id)).ToList();
            if (missingIds.Any())
            {
                throw new ConstraintViolationException($"Identifier code(s) not found in order item: {string.Join(", ", missingIds)}");
            }
        }

        /// <exception cref="ConstraintViolationException">Identifier code has no handlers with Supplementable flag for the given source key.</exception>
        internal static void CheckIdentifierCodeRequiresVerification(IDishOrderEntryBuilder product, Guid identifierCodeId, string sourceKey)
        {
            // Unlike CheckIdentifierCodesExist, this has no null guard on Codes or on the per-unit
            // lists.
            var code = product.Codes
                .SelectMany(codesPerUnit => codesPerUnit)
                .FirstOrDefault(code => code.Id == identifierCodeId);

            // An unknown code id passes here, because existence is checked separately.
            if (code == null)
            {
                return;
            }

            // Verification is allowed if the first handler registered for this source key has the
            // RequiresVerification flag, or if the code itself carries VerificationRequired. The
            // == true comparison turns a missing handler list or an unmatched key into false.
            bool isVerifiableSourceCode = code.Handlers?.FirstOrDefault(item => item.SourceKey == sourceKey)?.Flags.HasFlag(Brarovo.CashServer.Services.Data.Orders.IdentifierCodeHandlerFlags.RequiresVerification) == true;
            bool isSupplementableId = code.Flags.HasFlag(Brarovo.CashServer.Services.Data.Orders.IdentifierCodeFlags.VerificationRequired);

            if (!isVerifiableSourceCode && !isSupplementableId)
            {
                throw new ConstraintViolationException("Identifier code does not support verification");
            }

        }

        /// <exception cref="ConstraintViolationException">Duplicate IdentifierCode Id found in collection.</exception>
        internal static void CheckNoDuplicateCodeIds(IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.OrderItemIdentifierCode> codes)
        {
            // HashSet.Add returns false on a repeat, so the first duplicate throws. For example,
            // ids A, B, A throw on the third entry.
            var seenIds = new HashSet<Guid>();
            foreach (var code in codes)
            {
                if (!seenIds.Add(code.Id))
                {
                    throw new ConstraintViolationException($"Duplicate IdentifierCode Id: {code.Id}");
                }
            }
        }

        /// <summary>
        /// Each writer gets its own SessionContext built from the user and allowed operations, and
        /// later checks and locks are recorded there.
        /// </summary>
        public EditSessionWriter(Brarovo.CashServer.Services.Data.IUser user, EditSession editSession, LicensableOperations allowedOperations)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            if (editSession == null)
            {
                throw new ArgumentNullException(nameof(editSession));
            }
            context = new SessionContext(user, allowedOperations);
            session = editSession;
        }

        /// <exception cref="InvalidOperationException">Edit session has no actions.</exception>
        public void PreCheckEditSession()
        {
            // An empty session is rejected before any per-action checks run.
            if (session.Actions.Count == 0)
            {
                throw new InvalidOperationException("Edit session is empty. At least one action must be executed in session to submit.");
            }
            // Actions are validated before their permissions are checked.
            PreCheckActions();
            PreCheckActionsPermissions();
        }

        public void CheckEditSession()
        {
            // Runs the entity stub check.
            CheckEntitiesStubs();
        }

        public void PostCheckEditSession()
        {
            // The checks run in this fixed order and the first failure stops the rest. Because
            // CheckAddingOrderItems runs last, extensions are only notified about sessions that
            // passed every other check.
            CheckUniquePredefinedId();
            CheckMultipleOrdersOnTable();
            CheckOrdersHaveGuests();
            CheckCompoundItemsHavePrimaryComponents();
            CheckModifiers();
            CheckOrderItemsAvailability();
            CheckReserveWithOrdersConstraints();
            CheckOrdersTypes();
            CheckDeliveriesPropertyAndOrderTypes();
            CheckDeliveriesStatusAndTimeConstraints();
            CheckAddingOrderItems();
        }

        private ILockable[] GetLockableEntities()
        {
            // Ids that the actions themselves report as needing a lock, with duplicates removed.
            var lockableIds = session.Actions
                .SelectMany(action => action.GetLockableEntitiesIds())
                .Distinct()
                .ToList();

            // Entities created or updated by the session that are not already in the lockable ids
            // are fetched with TryGet and dropped if absent. The lockable ids are fetched with
            // Get, so they must resolve to existing entities.
            return GetCreateOrUpdateEntitiesImpl()
                .Distinct()
                .Except(lockableIds)
                .Select(id => Services.FrontEntities.TryGet<IFrontEntity>(id))
                .Where(entity => entity != null)
                .Concat(lockableIds.Select(id => Services.FrontEntities.Get<IFrontEntity>(id)))
                .Cast<ILockable>()
                .ToArray();
        }

        /// <exception cref="EntityAlreadyInUseException">Some of the entities are locked by someone else.</exception>
        public void LockEntities(ILockedObjectsToken lockedObjectsToken)
        {
            if (lockedObjectsToken == null)
            {
                throw new ArgumentNullException(nameof(lockedObjectsToken));
            }
            var lockableEntities = GetLockableEntities();
            // When there is nothing to lock, no lock is requested and no holder is recorded.
            if (lockableEntities.Length == 0)
            {
                return;
            }

            var detailedLock = ServiceFactory.Instance.Locks.GetDetailedLock<ILockable>(lockedObjectsToken, lockableEntities);
            if (!detailedLock.LockHolder.IsSuccessLock)
            {
                // On failure, the user holding the lock is projected into the API form when known,
                // and the locking terminal's name is passed on in the exception.
                var lockedUser = detailedLock.LockedUser != null ? new Projector().CreateFrom(detailedLock.LockedUser) : null;
                throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.", detailedLock.LockedTerminalName, lockedUser);
            }
            // The holder stays in the context until ExtractLocks takes it.
            context.LocksOnEntities.Add(detailedLock.LockHolder);
        }

        public IReadOnlyCollection<ILockHolder> ExtractLocks()
        {
            // The holders are copied before clearing, so the caller owns them and a second call
            // returns an empty collection.
            var locks = context.LocksOnEntities.ToList();
            context.LocksOnEntities.Clear();
            return locks;
        }
    }
}
