/*
 * Validation and locking for an edit session. Static guards check arguments and entity state and
 * throw ConstraintViolationException, ArgumentOutOfRangeException, InvalidOperationException or
 * EntityUsingException when a rule is broken. The instance methods run these checks in stages:
 * PreCheckEditSession does the cheap checks, and CheckEditSession and PostCheckEditSession hold
 * the checks the region headings place under locking. LockEntities takes one detailed lock over
 * every front entity the session touches and stores the holder in the shared SessionContext, and
 * ExtractLocks hands the stored holders to the caller. The instance checks share that context
 * (predefined ids, added order items, cached streets, locks) and the session's action list.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Payment;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Framework;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.View;
using IxteMex.Api.Exceptions;
using IxteMex.Api.V10.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Menu;
using IxteMex.Api.V10.Data.Orders;
using IxteMex.Api.V10.Data.Payments;
using IxteMex.Api.V10.Data.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V10.Editors
{
    /// <summary>
    /// Инкапсулирует бизнес-логику выполнения операций из сеанса редактирования. Реализует проверку сеанса
    /// на корректность, в том числе проверку того, является ли состояние объектов сеанса - актуальным.
    /// </summary>
    internal sealed partial class EditSessionWriter : IDisposable
    {
        /// <summary>
        /// Every discount in every card loyalty discount may point at an order item, so this
        /// rejects any id that is not one of the order's items or their children. Except also
        /// removes repeats, so a bad id is listed once. Example: discounts name items A, B and B,
        /// the order holds A with child C, so wrongOrderItemIds is [B].
        /// </summary>
        public static void CheckCanAddCardLoyaltyDiscount(IBaseOrder order, IReadOnlyCollection<CardLoyaltyDiscount> discounts)
        {
            var wrongOrderItemIds = discounts.SelectMany(d => d.Discounts)
                .Select(di => di.OrderItemId)
                .Except(order.Items.WithIncludedChildren().Select(oi => oi.Id)).ToList();
            if (wrongOrderItemIds.Any())
            {
                throw new ConstraintViolationException("Order doesn't contain items with id: {0}.", string.Join(",", wrongOrderItemIds));
            }
        }

        /// <summary>
        /// Checks nothing but the IsEnabled flag of the BraratroCard51 service and throws when it
        /// is false.
        /// </summary>
        public static void BraratroCardIsEnabled()
        {
            if (!ServiceFactory.Instance.BraratroCard51.IsEnabled)
            {
                throw new ConstraintViolationException("braratroCard is not enabled. Check settings.");
            }
        }

        /// <summary>
        /// A price is accepted only if currency-specific rounding leaves it unchanged. Example: if
        /// rounding turns 10.005 into 10.01, the difference -0.005 is not zero and the method
        /// throws; 10.00 gives zero and passes.
        /// </summary>
        private static void CheckPriceForCurrencySettings(decimal price, string argumentName)
        {
            if (price - CurrencyHelper.CurrencySpecificMoneyRound(price, false) != 0)
            {
                throw new ArgumentOutOfRangeException(argumentName, price,
                    $"Sum {price} doesn't fit for the currency settings.");
            }
        }

        /// <summary>
        /// default(T) is null for reference types and zero or Guid.Empty for value types, so for a
        /// Guid collection any Guid.Empty entry is rejected.
        /// </summary>
        internal static void CheckCollectionDoesNotContainDefaultValues<T>(IEnumerable<T> collection, string collectionName)
        {
            if (collection.Contains(default(T)))
            {
                throw new ArgumentOutOfRangeException($"{collectionName} collection cannot contain {default(T)}");
            }
        }

        /// <summary>
        /// The whole collection is rejected as soon as the HasDuplicates extension reports any
        /// repeat; the message names the collection, not the repeated value.
        /// </summary>
        internal static void CheckCollectionDoesNotContainDuplicates<T>(IEnumerable<T> collection, string collectionName)
        {
            if (collection.HasDuplicates())
            {
                throw new ArgumentOutOfRangeException(collectionName + " collection cannot contain duplicates");
            }
        }

        /// <summary>
        /// Only the first deleted table is reported: its Id goes into the exception and its Num
        /// into the message. An empty sequence passes.
        /// </summary>
        internal static void CheckTablesAreNotDeleted(IEnumerable<ITable> tables, string operationName)
        {
            var deletedTable = tables.FirstOrDefault(table => table.Deleted);
            if (deletedTable != null)
            {
                throw new EntityUsingException(deletedTable.Id,
                    string.Format("Table #{0} is deleted and can't be used for {1} action.", deletedTable.Num, operationName));
            }
        }

        /// <summary>
        /// Passes the query to PrecheckStringPropertyConstraints with the name "query", false and
        /// 200; whatever rules that method applies decide the outcome.
        /// </summary>
        internal static void CheckSearchQuery(string query)
        {
            PrecheckStringPropertyConstraints(query, "query", false, 200);
        }

        /// <summary>
        /// A missing register is an argument error, but a missing info object means there is
        /// nothing to validate. Phone, email and settlement place are each checked only when filled
        /// in, against the matching register capability, in that order; the first unsupported one
        /// throws.
        /// </summary>
        internal static void CheckChequeAdditionalInfo(ICashRegister cashRegister, IxteMex.Api.Data.Payments.ChequeAdditionalInfo info)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }
            if (info == null)
            {
                return;
            }
            if (!info.Phone.IsNullOrEmpty() && !cashRegister.IsSmsSendingSupported())
            {
                throw new ConstraintViolationException(string.Format(
                    "Cash register “{0}” #{1} doesn't support sms sending.",
                    cashRegister.Name, cashRegister.Number));
            }
            if (!info.Email.IsNullOrEmpty() && !cashRegister.IsEmailSendingSupported())
            {
                throw new ConstraintViolationException(string.Format(
                    "Cash register “{0}” #{1} doesn't support email sending.",
                    cashRegister.Name, cashRegister.Number));
            }
            if (!info.SettlementPlace.IsNullOrEmpty() && !cashRegister.IsSettlementPlaceSupported())
            {
                throw new ConstraintViolationException(string.Format(
                    "Cash register “{0}” #{1} doesn't support settlement place in a cheque.",
                    cashRegister.Name, cashRegister.Number));
            }
        }

        /// <summary>
        /// Either the order's own courier or the courier in the external courier service data is
        /// enough. The ?. makes missing external data count as no courier.
        /// </summary>
        internal static void CheckDeliveryCourierAssigned(IDeliveryOrderEntity order)
        {
            if (order.Delivery.Courier == null
                    && order.Delivery.ExternalCourierServiceData?.Courier == null)
            {
                throw new InvalidOperationException(
                    $"Order #{order.Number} ({order.Id}) has no assigned courier. Assign a courier using {nameof(IxteMex.Api.Editors.IEditSession.ChangeDeliveryCourier)}"
                        + $" or {nameof(IOperationService.ChangeRideExternalCourier)} before sending delivery on the way.");
            }
        }

        /// <summary>
        /// Makes sure no id reserved as predefined in this session is already taken. It checks
        /// stored customers (second argument true), streets and products, and then every id inside
        /// every front order. A hit is reported through ThrowExceptionPredefinedIdDuplicated with
        /// the first matching entity's id. It returns at once when nothing was reserved.
        /// </summary>
        internal void CheckUniquePredefinedId()
        {
            if (context.UsedPredefinedId.IsEmpty())
            {
                return;
            }
            var existCustomers = Services.CommonEntities.GetCustomersByIds(context.UsedPredefinedId.Ids, true);
            if (existCustomers.Any())
            {
                context.UsedPredefinedId.ThrowExceptionPredefinedIdDuplicated(existCustomers.First().Id);
            }
            var existStreet = Services.CommonEntities.GetStreetsByIds(context.UsedPredefinedId.Ids);
            if (existStreet.Any())
            {
                context.UsedPredefinedId.ThrowExceptionPredefinedIdDuplicated(existStreet.First().Id);
            }
            var existProducts = Services.ServerEntities.TryGetByIds<IProduct>(context.UsedPredefinedId.Ids);
            if (existProducts.Any())
            {
                context.UsedPredefinedId.ThrowExceptionPredefinedIdDuplicated(existProducts.First().Id);
            }
            Services.FrontEntities.GetAll<IBaseOrderEntity>().ForEach(CheckUniquePredefinedIdInOrder);
        }

        /// <summary>
        /// Runs the API extension hook for each order that has elements added in this session,
        /// passing the current user and ServiceBackgroundRunner.SilentAction. Only an
        /// OperationCanceledException from a hook becomes an EntityUsingException that carries the
        /// order id and the hook's message; any other exception propagates as is.
        /// </summary>
        private void CheckAddingOrderItems()
        {
            foreach (var pair in context.OrderToAddedElements)
            {
                try
                {
                    // checking new order items in order builder
                    ServiceFactory.Instance.ApiExtensions.ActionOnBeforeAddOrderItem(pair.Key, pair.Value, context.User, ServiceBackgroundRunner.SilentAction);
                }
                catch (OperationCanceledException e)
                {
                    throw new EntityUsingException(pair.Key.Id, "Cannot add order items. " + e.Message);
                }
            }
        }

        /// <summary>
        /// Walks every id an existing order holds and tests each against the session's predefined
        /// ids. That covers the order itself, payments, combos, guests, and the delivery of a
        /// delivery order. For items it covers each item, a product item's choice binding entries,
        /// and a compound item's primary and secondary components with their modifiers and common
        /// modifiers. The secondary component can be null and is skipped only then.
        /// </summary>
        private void CheckUniquePredefinedIdInOrder(IBaseOrder order)
        {
            context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(order.Id);
            CheckContextPredefinedIdsDuplicated(order.Payments.Select(item => item.Id));
            CheckContextPredefinedIdsDuplicated(order.Combos.Select(item => item.Id));
            CheckContextPredefinedIdsDuplicated(order.Guests.Select(item => item.Id));
            if (order is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder deliveryOrder)
            {
                context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(deliveryOrder.Delivery.Id);
            }

            foreach (var item in order.Items)
            {
                context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(item.Id);
                if (item is IProductOrderItem product)
                {
                    CheckContextPredefinedIdsDuplicated(product.ChoiceBindingEntries.Select(item => item.Id));
                }
                else if (item is ICompoundOrderItem compound)
                {
                    context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(compound.PrimaryComponent.Id);
                    CheckContextPredefinedIdsDuplicated(compound.PrimaryComponent.Modifiers.Select(item => item.Id));
                    if (compound.SecondaryComponent != null)
                    {
                        context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(compound.SecondaryComponent.Id);
                        CheckContextPredefinedIdsDuplicated(compound.SecondaryComponent.Modifiers.Select(item => item.Id));
                    }

                    CheckContextPredefinedIdsDuplicated(compound.CommonModifiers.Select(item => item.Id));
                }
            }
        }


        /// <summary>
        /// Applies the predefined-id check to each id in turn, so the first clash stops the walk.
        /// </summary>
        private void CheckContextPredefinedIdsDuplicated(IEnumerable<Guid> ids)
        {
            foreach (var id in ids)
            {
                context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(id);
            }
        }

        /// <summary>
        /// Users marked OnlyForPlugins need no open personal session; all other users must have
        /// one.
        /// </summary>
        internal static void CheckPersonalSession(IUser user)
        {
            if (!user.OnlyForPlugins && !ServiceFactory.Instance.Users.HasPersonalSession(user))
            {
                throw new ConstraintViolationException("User “{0}” doesn't have open personal session.", user.Name);
            }
        }

        /// <summary>
        /// Throws when NeedPrintFiscalChequeBeforePayment is false for the order; the message
        /// points the caller to PayOrder instead.
        /// </summary>
        internal static void CanPrintFiscalChequeBeforePaymentOrder(IBaseOrder order)
        {
            if (!order.NeedPrintFiscalChequeBeforePayment())
            {
                throw new InvalidOperationException(
                    "Fiscal cheque before payment is not available for order " + order.ToLogString() + ". Use PayOrder to close the order with payment.");
            }
        }

        /// <summary>
        /// Guid.Empty stands for an address without a street and is accepted without any lookup. A
        /// street counts as existing if it is either stored or among the streets changed in this
        /// session's cached entities, so a street created in the same session passes.
        /// SingleOrDefault throws if more than one cached street has the id.
        /// </summary>
        internal static void CheckAddressStreetExist(Guid streetId, SessionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if(streetId == Guid.Empty)
            {
                return;
            }

            var commonEntities = ServiceFactory.Instance.CommonEntities;

            var resultEntity = commonEntities.GetStreetsByIds(new List<Guid> { streetId }).SingleOrDefault();
            var resultBuilder = context.CachedEntities.ChangedStreets.SingleOrDefault(street => street.Id == streetId);

            if (resultEntity == null && resultBuilder == null)
            {
                throw new ConstraintViolationException("The street specified in the address with Id = {0} does not exist.", streetId);
            }
        }

        /// <summary>
        /// Applies only when the dish has UseBalanceForSell false and the item already has a Codes
        /// collection; otherwise any number of codes is accepted. Example: Amount 3 and 2 entries
        /// in Codes; adding 2 makes 4 &gt; 3 and throws, while adding 1 makes 3 and passes.
        /// </summary>
        internal static void CheckExcessIdentifierCodes(IDishOrderEntry orderItem, int newCodesCount)
        {
            if (orderItem?.Dish is { UseBalanceForSell: false } && orderItem.Codes != null)
            {
                if ((orderItem.Codes?.Count ?? 0) + newCodesCount > orderItem.Amount)
                {
                    throw new ConstraintViolationException("Number of identifier codes must not exceed number of product units");
                }
            }
        }


        /// <summary>
        /// Flattens the per-unit code groups into one id set and treats a null group as empty. A
        /// null Codes collection gives an empty set, so every requested id is then reported as
        /// missing. All missing ids are listed together, and an empty request always passes.
        /// </summary>
        internal static void CheckIdentifierCodesExist(IDishOrderEntry orderItem, IReadOnlyCollection<Guid> identifierCodeIds)
        {
            var existingCodeIds = orderItem.Codes
                ?.SelectMany(codesPerUnit => codesPerUnit ?? Array.Empty<Brarovo.CashServer.Services.Data.Orders.OrderItemIdentifierCode>())
                .Select(code => code.Id)
                .ToHashSetImplicit();
            existingCodeIds ??= new HashSet<Guid>();
            
            var notExistingCodeIds = identifierCodeIds.Where(id => !existingCodeIds.Contains(id)).ToList();
            if (notExistingCodeIds.Any())
            {
                throw new ConstraintViolationException("Identifier code(s) not found in order item: " + string.Join(", ", notExistingCodeIds));
            }
        }

        /// <summary>
        /// Looks up the code across all per-unit groups. Only a code that exists and is not yet
        /// marked VerificationRequired goes on to the handler check. For such a code, the handler
        /// registered for sourceKey must exist and carry RequiresVerification.
        /// </summary>
        internal static void CheckIdentifierCodeRequiresVerification(IDishOrderEntryBuilder product, Guid identifierCodeId, string sourceKey)
        {
            var code = product.Codes?.SelectMany(codesPerUnit => codesPerUnit)
                .FirstOrDefault(code => code.Id == identifierCodeId);
            if (code == null || (code.Flags & Brarovo.CashServer.Services.Data.Orders.IdentifierCodeFlags.VerificationRequired) != 0)
            {
                // код не найден либо требует верификации - итоговая проверка будет выполнена на более поздней стадии
                return;
            }
            var handler = code.Handlers?.FirstOrDefault(item => item.SourceKey == sourceKey);
            if (handler == null || (handler.Flags & Brarovo.CashServer.Services.Data.Orders.IdentifierCodeHandlerFlags.RequiresVerification) == 0)
            {
                // для переданного источника кода обработка верификации не требуется
                throw new ConstraintViolationException("Identifier code does not support verification");
            }
        }

        /// <summary>
        /// HashSet.Add returns false on the second occurrence of an id, so the method throws at the
        /// first repeat and names that id.
        /// </summary>
        internal static void CheckNoDuplicateCodeIds(IReadOnlyCollection<IxteMex.Api.Data.Orders.OrderItemIdentifierCode> codes)
        {
            HashSet<Guid> codeIds = new HashSet<Guid>();
            foreach (var code in codes)
            {
                if (!codeIds.Add(code.Id))
                {
                    throw new ConstraintViolationException($"Duplicate IdentifierCode Id: {code.Id}");
                }
            }
        }

        /// <summary>
        /// The SessionContext is built from the user and the licensed operations, and the later
        /// check and lock stages share it.
        /// </summary>
        public EditSessionWriter(IUser user, EditSession editSession, IxteMex.Api.Licensing.LicensableOperations allowedOperations)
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

        #region Главный рабочий метод, рабочие методы

        #region 1. Проверки, которые можно выполнить до блокировки объектов, быстро, выполняя небольшое количество чтений из базы

        /// <summary>
        /// An empty action list is rejected before any per-action precheck. Action prechecks then
        /// run before permission prechecks.
        /// </summary>
        public void PreCheckEditSession()
        {
            if (session.Actions.Count == 0)
            {
                throw new InvalidOperationException("Edit session is empty. At least one action must be executed in session to submit.");
            }
            PreCheckActions();
            PreCheckActionsPermissions();
        }

        #endregion

        #region 2. Проверки, которые требуют блокировки объектов

        /// <summary>
        /// Runs CheckEntitiesStubs and nothing else.
        /// </summary>
        public void CheckEditSession()
        {
            CheckEntitiesStubs();
        }

        /// <summary>
        /// Runs the checks in a fixed order, and the first exception stops the rest. The extension
        /// hooks for added order items therefore run only after every built-in check has passed.
        /// </summary>
        public void PostCheckEditSession()
        {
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

        #endregion

        #region 3. Блокировка объектов

        /// <summary>
        /// Ids that actions list as lockable are resolved with Get. Ids from created or updated
        /// entities that were not already listed are resolved with TryGet, and those without a
        /// stored entity come back null and are dropped. Distinct and Except keep each id once.
        /// Example: actions list X, and updates touch X and a new Y with no stored entity; the
        /// result is [X].
        /// </summary>
        private ILockable[] GetLockableEntities()
        {
            var entitiesWithLocks = session.Actions.SelectMany(a => a.GetLockableEntitiesIds()).Distinct().ToList();
            return GetCreateOrUpdateEntitiesImpl().Distinct().Except(entitiesWithLocks)
                .Select(id => Services.FrontEntities.TryGet<IFrontEntity>(id)).Where(entity => entity != null)
                .Concat(entitiesWithLocks.Select(id => Services.FrontEntities.Get<IFrontEntity>(id))).Cast<ILockable>().ToArray();
        }

        /// <summary>
        /// A null token is an argument error, and a session with nothing to lock returns without
        /// touching the context. All entities are locked in one call. On failure, the message
        /// carries the locking terminal's name and, when known, the locking user projected to the
        /// API type. On success, the holder is added to context.LocksOnEntities.
        /// </summary>
        public void LockEntities(ILockedObjectsToken lockedObjectsToken)
        {
            if (lockedObjectsToken == null)
            {
                throw new ArgumentNullException(nameof(lockedObjectsToken));
            }
            var entities = GetLockableEntities();
            if (entities.Length == 0)
            {
                return;
            }
            var detailedLockHolder = ServiceFactory.Instance.Locks.GetDetailedLock(lockedObjectsToken, entities);
            if (!detailedLockHolder.LockHolder.IsSuccessLock)
            {
                var lockedUser = detailedLockHolder.LockedUser != null ? new Projector().CreateFrom(detailedLockHolder.LockedUser) : null;
                throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.",
                    detailedLockHolder.LockedTerminalName, lockedUser);
            }
            context.LocksOnEntities.Add(detailedLockHolder.LockHolder);
        }

        /// <summary>
        /// Copies the holders and then clears the context list, so the caller takes over the locks.
        /// A second call returns an empty collection until LockEntities adds more.
        /// </summary>
        public IReadOnlyCollection<ILockHolder> ExtractLocks()
        {
            var result = context.LocksOnEntities.ToList();
            context.LocksOnEntities.Clear();
            return result;
        }

        #endregion

        #endregion
    }
}
