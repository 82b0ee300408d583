/*
 * Validates an edit session in three phases and locks the front entities it touches, all through
 * the shared SessionContext built in the constructor. PreCheckEditSession rejects an empty session
 * and checks the actions and their permissions. CheckEditSession checks entity stubs.
 * PostCheckEditSession runs constraint checks over state gathered in the context and ends with the
 * extension hook for added order items. LockEntities takes one detailed lock over the entities
 * named or changed by the actions and keeps the holder in the context until ExtractLocks hands the
 * holders over. Static helpers each enforce a single argument or state rule by throwing.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Common;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;

using Brarovo.CashServer.Services.EntityBuilders.Orders;

using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;

using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.V10Preview1.Data.Orders;

using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;

using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;
using IxteMex.Api.Data.Deliveries;
using IxteMex.Api.Licensing;
using IxteMex.Api.V10Preview1.Data;

using IUser = Brarovo.CashServer.Services.Data.IUser;
using OrderItemIdentifierCode = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemIdentifierCode;
using ChequeAdditionalInfo = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using IdentifierCodeFlags = Brarovo.CashServer.Services.Data.Orders.IdentifierCodeFlags;
using IdentifierCodeHandlerFlags = Brarovo.CashServer.Services.Data.Orders.IdentifierCodeHandlerFlags;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;

// ReSharper disable PossibleMultipleEnumeration
// ReSharper disable PossibleUnintendedLinearSearchInSet
namespace IxteMex.Api.V10Preview1.Editors
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal sealed partial class EditSessionWriter : IDisposable
    {
        #region Public
        /// <summary>
        /// Both arguments are required; the context built here from the user and allowed operations
        /// is the state that every instance check and the lock list read and write.
        /// </summary>
        public EditSessionWriter(IUser user, EditSession editSession, LicensableOperations allowedOperations)
        {
            if(user == null)
                throw new ArgumentNullException(nameof(user));
            if(editSession == null)
                throw new ArgumentNullException(nameof(editSession));

            context = new SessionContext(user, allowedOperations);
            session = editSession;
        }

        public void PreCheckEditSession()
        {
            // Submission needs at least one action, and this runs before any per-action check so
            // an empty session fails with this message alone.
            if(session.Actions.Count == 0)
                throw new InvalidOperationException($"Edit session is empty. At least one action must be executed in session to submit.");
            PreCheckActions();
            PreCheckActionsPermissions();
        }

        public void CheckEditSession()
        {
            CheckEntitiesStubs();
        }

        public void PostCheckEditSession()
        {
            // Each check throws on its first violation, so this order decides which error the
            // caller sees when several rules are broken at once.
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
            // Запускаем ApiExtensions.ActionOnBeforeAddOrderItem в самом конце, т.к. через этот метод
            // пользователи могут задавать пользовательские ошибки.
            CheckAddingOrderItems();
        }

        /// <summary>
        /// Ids named by actions are resolved with Get, while ids from created or updated entities
        /// that are not among them go through TryGet, and those with no front entity are dropped.
        /// Example: actions name A, and created or updated yields A, B and C, where C has no
        /// entity; the result is B followed by A, since Except keeps A from being listed twice.
        /// </summary>
        private ILockable[] GetLockableEntities()
        {
            var lockableIds = session.Actions
                .SelectMany(action => action.GetLockableEntitiesIds())
                .Distinct()
                .ToList();

            return GetCreateOrUpdateEntitiesImpl()
                .Distinct()
                .Except(lockableIds)
                .Select(id => Services.FrontEntities.TryGet<IFrontEntity>(id))
                .Where(entity => entity != null)
                .Concat(lockableIds.Select(id => Services.FrontEntities.Get<IFrontEntity>(id)))
                .Cast<ILockable>()
                .ToArray();
        }

        /// <summary>
        /// With no lockable entities nothing is locked and the context is left unchanged. On
        /// success the holder joins context.LocksOnEntities; on failure the exception carries the
        /// terminal name and the locking user.
        /// </summary>
        public void LockEntities(ILockedObjectsToken lockedObjectsToken)
        {
            if(lockedObjectsToken == null)
                throw new ArgumentNullException(nameof(lockedObjectsToken));

            var lockables = GetLockableEntities();
            if(lockables.Length == 0)
                return;

            var detailedLock = Services.Locks.GetDetailedLock<ILockable>(lockedObjectsToken, lockables);
            if(!detailedLock.LockHolder.IsSuccessLock)
            {
                // The locking user is projected to the API type only when one is reported;
                // otherwise the exception gets null.
                var lockedUser = detailedLock.LockedUser != null ? new Projector().CreateFrom(detailedLock.LockedUser) : null;
                throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.", detailedLock.LockedTerminalName, lockedUser);
            }

            context.LocksOnEntities.Add(detailedLock.LockHolder);
        }

        /// <summary>
        /// Copies the holders and then clears the context, so each holder is handed out once; a
        /// second call returns an empty collection until LockEntities adds more.
        /// </summary>
        public IReadOnlyCollection<ILockHolder> ExtractLocks()
        {
            var locks = context.LocksOnEntities.ToList();
            context.LocksOnEntities.Clear();
            return locks;
        }


        #region static
        public static void CheckCanAddCardLoyaltyDiscount(IBaseOrder order, IReadOnlyCollection<CardLoyaltyDiscount> discounts)
        {
            // Order item ids referenced by every discount entry are compared against all order
            // items, children included. Example: discounts reference items 1 and 2 while the order
            // holds only 1, so the message lists 2.
            var notFoundIds = discounts.SelectMany(d => d.Discounts).Select(di=>di.OrderItemId).Except(order.Items.WithIncludedChildren().Select(oi => oi.Id)).ToList();
            if (notFoundIds.Any())
                throw new ConstraintViolationException("Order doesn't contain items with id: {0}.", string.Join(",", notFoundIds));
        }

        /// <summary>
        /// Throws when the card service reports it is disabled; it returns nothing otherwise.
        /// </summary>
        public static void BraratroCardIsEnabled()
        {
            if(!Services.BraratroCard51.IsEnabled)
                throw new ConstraintViolationException("braratroCard is not enabled. Check settings.");
        }

        private static void CheckPriceForCurrencySettings(decimal price, string argumentName)
        {
            // The price must equal its currency-specific rounding; if rounding turned 10.505 into
            // 10.50, the 0.005 difference is non-zero and the call throws.
            if((price- CurrencyHelper.CurrencySpecificMoneyRound(price, false)) != 0)
                throw new ArgumentOutOfRangeException(argumentName, price,
                    $"Sum {price} doesn't fit for the currency settings.");
        }

        internal static void CheckCollectionDoesNotContainDefaultValues<T>(IEnumerable<T> collection, string collectionName)
        {
            // default(T) is null for reference types and the zero value for value types, such as
            // Guid.Empty for Guid; the message prints that value.
            if(collection.Contains(default(T)))
                throw new ArgumentOutOfRangeException($"{collectionName} collection cannot contain {default(T)}");
        }

        internal static void CheckCollectionDoesNotContainDuplicates<T>(IEnumerable<T> collection, string collectionName)
        {
            // Duplicate detection is left to the HasDuplicates extension; only the collection name
            // is reported, not the duplicate value.
            if(collection.HasDuplicates())
                throw new ArgumentOutOfRangeException(collectionName + " collection cannot contain duplicates");
        }

        internal static void CheckTablesAreNotDeleted(IEnumerable<ITable> tables, string operationName)
        {
            // Only the first deleted table found is reported, by its number and id.
            var deletedTable = tables.FirstOrDefault(table => table.Deleted);
            if(deletedTable != null)
                throw new EntityUsingException(
                    deletedTable.Id,
                    $"Table #{deletedTable.Num} is deleted and can't be used for {operationName} action.");
        }

        internal static void CheckSearchQuery(string query)
        {
            // Search queries are limited to 200 characters through the shared string constraint
            // check.
            PrecheckStringPropertyConstraints(query, nameof(query), false, maxLength: 200);
        }

        internal static void CheckChequeAdditionalInfo(ICashRegister cashRegister, ChequeAdditionalInfo info)
        {
            // The cash register is required, but a null info means there is nothing to check. Each
            // non-empty field then needs matching support on the register.
            if(cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));
            if(info == null)
                return;

            if(!info.Phone.IsNullOrEmpty() && !cashRegister.IsSmsSendingSupported())
                throw new ConstraintViolationException(
                    $"Cash register “{cashRegister.Name}” #{cashRegister.Number} doesn't support sms sending.");

            if(!info.Email.IsNullOrEmpty() && !cashRegister.IsEmailSendingSupported())
                throw new ConstraintViolationException(
                    $"Cash register “{cashRegister.Name}” #{cashRegister.Number} doesn't support email sending.");

            if(!info.SettlementPlace.IsNullOrEmpty() && !cashRegister.IsSettlementPlaceSupported())
                throw new ConstraintViolationException(
                    $"Cash register “{cashRegister.Name}” #{cashRegister.Number} doesn't support settlement place in a cheque.");
        }

        internal static void CheckDeliveryCourierAssigned(IDeliveryOrderEntity order)
        {
            // Either the delivery's own courier or the courier from external courier service data
            // satisfies the check; only when both are missing does it throw.
            if(order.Delivery.Courier == null && order.Delivery.ExternalCourierServiceData?.Courier == null)
                throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) has no assigned courier. Assign a courier using {"ChangeDeliveryCourier"} " +
                                                    "or ChangeRideExternalCourier before sending delivery on the way.");
        }
        #endregion

        /// <summary>
        /// Does nothing when no predefined ids were used in the session. Otherwise customers,
        /// streets and products with those ids are looked up in that order, the first match
        /// triggers the duplicate exception, and then the nested ids of every front order are
        /// scanned.
        /// </summary>
        internal void CheckUniquePredefinedId()
        {
            if(context.UsedPredefinedId.IsEmpty())
                return;
            var existingCustomers = Services.CommonEntities.GetCustomersByIds(context.UsedPredefinedId.Ids, true);
            if(existingCustomers.Any())
                context.UsedPredefinedId.ThrowExceptionPredefinedIdDuplicated(existingCustomers.First().Id);
            var existingStreets =
                Services.CommonEntities.GetStreetsByIds(context.UsedPredefinedId.Ids);
            if (existingStreets.Any())
                context.UsedPredefinedId.ThrowExceptionPredefinedIdDuplicated(existingStreets.First().Id);
            var existingProducts = Services.ServerEntities.TryGetByIds<IProduct>(context.UsedPredefinedId.Ids);
            if(existingProducts.Any())
                context.UsedPredefinedId.ThrowExceptionPredefinedIdDuplicated(existingProducts.First().Id);
            // Every order known to the front entities is scanned, not only those touched by this
            // session.
            var orders = Services.FrontEntities.GetAll<IBaseOrderEntity>();
            orders.ForEach(CheckUniquePredefinedIdInOrder);
        }

        private void CheckAddingOrderItems()
        {
            // Each order is passed to the extension hook with the elements added to it; a hook
            // that cancels with OperationCanceledException becomes an EntityUsingException with
            // the order id and the hook's message, while other exception types pass through
            // unchanged.
            foreach(var order in context.OrderToAddedElements)
            {
                try
                {
                    Services.ApiExtensions.ActionOnBeforeAddOrderItem(
                        order.Key,
                        order.Value,
                        context.User,
                        ServiceBackgroundRunner.SilentAction);
                }
                catch(OperationCanceledException ex)
                {
                    throw new EntityUsingException(order.Key.Id, "Cannot add order items. " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Walks every id inside one order, namely the order itself, its payments, combos, guests,
        /// delivery and items, and for items their choice binding entries or compound components
        /// and modifiers, comparing each against the ids used in this session.
        /// </summary>
        private void CheckUniquePredefinedIdInOrder(IBaseOrder order)
        {
            context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(order.Id);
            CheckContextPredefinedIdsDuplicated(order.Payments.Select(item => item.Id));
            CheckContextPredefinedIdsDuplicated(order.Combos.Select(item => item.Id));
            CheckContextPredefinedIdsDuplicated(order.Guests.Select(item => item.Id));
            var deliveryOrder = order as IDeliveryOrder;
            if(deliveryOrder != null)
                context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(deliveryOrder.Delivery.Id);
            foreach(var baseOrderItem in order.Items)
            {
                context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(baseOrderItem.Id);
                var productOrderItem = baseOrderItem as IProductOrderItem;
                if(productOrderItem != null)
                {
                    CheckContextPredefinedIdsDuplicated(
                        productOrderItem.ChoiceBindingEntries.Select(item => item.Id));
                    // Product items have no compound parts, so the compound branch is skipped for
                    // them.
                    continue;
                }
                var combo = baseOrderItem as ICompoundOrderItem;
                if(combo != null)
                {
                    context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(combo.PrimaryComponent.Id);
                    CheckContextPredefinedIdsDuplicated(
                        combo.PrimaryComponent.Modifiers.Select(item => item.Id));
                    // A compound item may lack a secondary component, so its id and modifiers are
                    // checked only when it is present.
                    if(combo.SecondaryComponent != null)
                    {
                        context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(combo.SecondaryComponent.Id);
                        CheckContextPredefinedIdsDuplicated(
                            combo.SecondaryComponent.Modifiers.Select(item => item.Id));
                    }
                    CheckContextPredefinedIdsDuplicated(
                        combo.CommonModifiers.Select(item => item.Id));
                }
            }
        }

        private void CheckContextPredefinedIdsDuplicated(IEnumerable<Guid> ids)
        {
            foreach(var id in ids)
                context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(id);
        }

        /// <summary>
        /// Users marked only for plugins are exempt; every other user needs an open personal
        /// session.
        /// </summary>
        internal static void CheckPersonalSession(IUser user)
        {
            if(!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
                throw new ConstraintViolationException("User “{0}” doesn't have open personal session.", user.Name);
        }

        /// <summary>
        /// Throws when the order does not call for a fiscal cheque before payment, and points the
        /// caller to PayOrder instead.
        /// </summary>
        internal static void CanPrintFiscalChequeBeforePaymentOrder(IBaseOrder order)
        {
            if(!order.NeedPrintFiscalChequeBeforePayment())
                throw new InvalidOperationException($"Fiscal cheque before payment is not available for order {order.ToLogString()}. Use PayOrder to close the order with payment.");
        }

        /// <summary>
        /// The context is required, while Guid.Empty means no street and passes without any lookup.
        /// </summary>
        internal static void CheckAddressStreetExist(Guid streetId, SessionContext context)
        {
            if(context == null)
                throw new ArgumentNullException(nameof(context));

            if(streetId == Guid.Empty)
                return;

            var entitiesManager = Services.CommonEntities;
            // A street counts as existing if it is stored or if it is among the streets changed in
            // this session; SingleOrDefault throws if either source holds more than one match.
            bool isUpdatedStreet = entitiesManager.GetStreetsByIds(new List<Guid>{ streetId }).SingleOrDefault() != null ||
                                   context.CachedEntities.ChangedStreets.SingleOrDefault(s => s.Id == streetId) != null;
            if(!isUpdatedStreet)
                throw new ConstraintViolationException(
                    "The street specified in the address with Id = {0} does not exist.", streetId);
        }

        /// <summary>
        /// Checks whether the number of identifier codes has not exceed the number of product units
        /// </summary>
        internal static void CheckExcessIdentifierCodes(IDishOrderEntry orderItem, int newCodesCount)
        {
            // можем проверить суммарное количество кодов только для штучных продуктов
            if(orderItem?.Dish != null
               && !orderItem.Dish.UseBalanceForSell // for non-weighted items only
               && orderItem.Codes != null)
            {
                // Codes holds one entry per unit, so its count is the number of units already
                // coded. Example: Amount 3 with 2 coded units plus 2 new codes gives 4, which
                // exceeds 3 and throws.
                var currentCodesCount = orderItem.Codes?.Count ?? 0;
                if(currentCodesCount + newCodesCount > orderItem.Amount)
                    throw new ConstraintViolationException("Number of identifier codes must not exceed number of product units");
            }
        }

        /// <summary>
        /// Checks whether the order item contains all mentioned identifier codes
        /// </summary>
        internal static void CheckIdentifierCodesExist(IDishOrderEntry orderItem, IReadOnlyCollection<Guid> identifierCodeIds)
        {
            // The per-unit code lists are flattened into a set of ids, with a null per-unit list
            // treated as empty; when Codes itself is null the set is empty, so every requested id
            // counts as unknown.
            var existingCodeIds = orderItem.Codes?.SelectMany(codesPerUnit => codesPerUnit ?? Array.Empty<Brarovo.CashServer.Services.Data.Orders.OrderItemIdentifierCode>()).Select(code => code.Id).ToHashSetImplicit()
                                  ?? new HashSet<Guid>();
            // All unknown ids are collected so the error lists every one of them, not just the
            // first.
            var unknownCodes = identifierCodeIds.Where(id => !existingCodeIds.Contains(id)).ToList();
            if(unknownCodes.Any())
                throw new ConstraintViolationException("Identifier code(s) not found in order item: " + string.Join(", ", unknownCodes));
        }

        internal static void CheckIdentifierCodeRequiresVerification(IDishOrderEntryBuilder product, Guid identifierCodeId, string sourceKey)
        {
            // Searches the codes of every unit and takes the first code with a matching id.
            var code = product.Codes
                .SelectMany(codesPerUnit => codesPerUnit)
                .FirstOrDefault(candidate => candidate.Id == identifierCodeId);
            // An id not found on the product ends the check without error, as does a code flagged
            // as requiring verification.
            if(code == null || (code.Flags & Brarovo.CashServer.Services.Data.Orders.IdentifierCodeFlags.VerificationRequired) != 0)
                // App itself verifies these codes
                return;

            // The handler is matched by source key; a missing Handlers list, no matching handler,
            // or a handler without the RequiresVerification flag all lead to the exception.
            var handler = code.Handlers?.FirstOrDefault(item => item.SourceKey == sourceKey);
            if(handler == null || (handler.Flags & Brarovo.CashServer.Services.Data.Orders.IdentifierCodeHandlerFlags.RequiresVerification) == 0)
                throw new ConstraintViolationException("Identifier code does not support verification");
        }

        internal static void CheckNoDuplicateCodeIds(IReadOnlyCollection<OrderItemIdentifierCode> codes)
        {
            // The set's Add returns false on a repeated id, so the first duplicate found is
            // reported and the loop stops there.
            var ids = new HashSet<Guid>();
            foreach(var code in codes)
            {
                if(!ids.Add(code.Id))
                    throw new ConstraintViolationException($"Duplicate IdentifierCode Id: {code.Id}");
            }
        }
        #endregion
    }
// ReSharper restore PossibleUnintendedLinearSearchInSet
// ReSharper restore PossibleMultipleEnumeration
}
