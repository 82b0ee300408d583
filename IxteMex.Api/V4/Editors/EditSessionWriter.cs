extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using Unity;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Documents;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.DiscountCards;
using Brarovo.Data;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using IxteMex.Api.Data;
using IxteMex.Api.Extensions;
using IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Data.Common;
using IxteMexApiV4::IxteMex.Api.V4.Data.DataTransferObjects;
using IxteMex.Api.V4.Data.Orders;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.V4.Editors;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using IxteMex.Api.V4.Editors.Actions;
using IxteMexApiV4::IxteMex.Api.V4.Editors.Stubs;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;
using IxteMex.Api.V4.Extensions;
using IxteMex.Api.Licensing;
using IxteMex.Controllers.Core.Interfaces;
using PermissionDeniedException = IxteMexApiV4::IxteMex.Api.V4.Exceptions.PermissionDeniedException;
using Projector = IxteMex.Api.V4.Data.Projector;
using IEntity = IxteMexApiV4::IxteMex.Api.V4.Data.Common.IEntity;
using IDelivery = Brarovo.CashServer.Services.Data.IDelivery;
using IReserve = Brarovo.CashServer.Services.Data.IReserve;
using IDiscountCard = Brarovo.CashServer.Services.Data.IDiscountCard;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
using ICity = Brarovo.CashServer.Services.Data.ICity;
using IMarketingSource = Brarovo.CashServer.Services.Data.IMarketingSource;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using WriteoffType = Brarovo.CashServer.Services.Data.WriteoffType;
using Address = Brarovo.CashServer.Services.Data.Address;
using Phone = Brarovo.CashServer.Services.Data.Phone;
using IDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IDiscountItem;
using ReserveCancelCause = Brarovo.CashServer.Services.Data.ReserveCancelCause;
using IRemovalType = Brarovo.CashServer.Services.Data.IRemovalType;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using AddressDto = IxteMexApiV4::IxteMex.Api.V4.Data.DataTransferObjects.AddressDto;
using IStreet = IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IStreet;
using IRegion = Brarovo.CashServer.Services.Data.IRegion;

#endregion

namespace IxteMex.Api.V4.Editors
{
    // Inside the namespace, as V7's: IxteMex.Api's own PermissionsCheckMode would hide a file-level alias.
    using PermissionsCheckMode = Brarovo.CashServer.Services.PermissionsCheckMode;

    /// <summary>
    /// Owns one edit session and the locks taken for it, and Dispose releases both, so each
    /// instance serves a single session from its checks through to Submit.
    /// </summary>
    sealed class EditSessionWriter : IDisposable
    {
        /// <summary>
        /// Created once in the constructor and passed to every action and check: it carries the
        /// user, the licensed operations, the entity cache that actions write into and the lock
        /// holders taken for the session.
        /// </summary>
        readonly SessionContext context;
        readonly EditSession session;
        /// <summary>
        /// Token supplied by the caller and handed to GetDetailedLock together with the entities to
        /// lock. It is kept apart from the holders that LockEntities adds to the context.
        /// </summary>
        private readonly ILockedObjectsToken lockedObjectsToken;
        /// <summary>
        /// WriteChanges hands this dictionary to every action together with the action's index.
        /// GetSubmittedEntities later runs each stored converter, keyed by action number, to build
        /// the entities returned by Submit.
        /// </summary>
        readonly Dictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities = new Dictionary<int, ICreatedCashServerEntityToApiEntityConverter>();

        /// <summary>
        /// A null user, session or token fails at once, so later steps can use these fields without
        /// checking them. allowedOperations goes into the SessionContext together with the user
        /// rather than into a field of its own.
        /// </summary>
        public EditSessionWriter(IUser user, EditSession editSession, LicensableOperations allowedOperations, ILockedObjectsToken lockedObjectsToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            if (editSession == null)
            {
                throw new ArgumentNullException("editSession");
            }

            if (lockedObjectsToken == null)
            {
                throw new ArgumentNullException("lockedObjectsToken");
            }

            context = new SessionContext(user, allowedOperations);
            session = editSession;
            this.lockedObjectsToken = lockedObjectsToken;
        }

        /// <summary>
        /// Every static helper below reaches the cash server services through this single factory
        /// instance, so they need no writer instance.
        /// </summary>
        private static IServiceFactory Services => ServiceFactory.Instance;

        /// <summary>
        /// Rejects an empty session before anything else. It then checks each action's own
        /// arguments, and only after all of those pass does it check the permissions the actions
        /// need as a group.
        /// </summary>
        public void PreCheckEditSession()
        {
            // The count is read before any action is touched, so an empty session never reaches
            // the argument or permission checks.
            if (session.Actions.Count == 0)
            {
                throw new InvalidOperationException("Edit session is empty. At least one action must be executed in session to submit.");
            }

            PreCheckActions();
            PreCheckActionsPermissions();
        }

        /// <summary>
        /// Checks that each action's entity stubs may be used at that action's position. The
        /// session number and the action index are passed on, and CheckNewEntityStub applies the
        /// rule for new stubs.
        /// </summary>
        public void CheckEditSession()
        {
            CheckEntitiesStubs();
        }

        /// <summary>
        /// Applies rules that span entities, reading what the actions changed in the context cache.
        /// The first broken rule throws, so the checks after it are not run for that session.
        /// </summary>
        public void PostCheckEditSession()
        {
            CheckMultipleOrdersOnTable();
            CheckOrdersHaveGuests();
            CheckModifiers();
            CheckReserveWithOrdersConstraints();
            CheckOrdersTypes();
            CheckDeliveriesStatusAndTimeConstraints();
            CheckDeliveryOrdersLinkedWithDeliveries();
            CheckDocuments();
        }

        /// <summary>
        /// Applies the actions strictly in list order and passes each one its index as its action
        /// number. An entity created by action i can therefore be reached by the actions after i,
        /// matching the rule CheckNewEntityStub enforces. The dictionary keyed by action number is
        /// created fresh for each call and shared by all actions in it.
        /// </summary>
        public void WriteChanges()
        {
            var temporaryGuidsToActualIds = new Dictionary<int, object>();
            for (var i = 0; i < session.Actions.Count; i++)
            {
                session.Actions[i].WriteChanges(context, temporaryGuidsToActualIds, actionNumbersToCreatedApiEntities, i);
            }
        }

        private IEnumerable<Guid> GetCreateOrUpdateEntitiesImpl()
        {
            return Enumerable.Empty<Guid>();
        }

        /// <summary>
        /// The index passed here is the same one WriteChanges uses as the action number, so the
        /// stub checks and the writes agree on each action's position.
        /// </summary>
        private void CheckEntitiesStubs()
        {
            for (var i = 0; i < session.Actions.Count; i++)
            {
                session.Actions[i].CheckEntityStubs(session.Number, i);
            }
        }

        /// <summary>
        /// Runs each action's own argument checks with the shared context, before any permission is
        /// examined.
        /// </summary>
        private void PreCheckActions()
        {
            foreach (var action in session.Actions)
            {
                action.PreCheckArguments(context);
            }
        }

        /// <summary>
        /// Pairs each action with each permission it needs, groups the pairs by permission, and
        /// checks each permission once while naming every action that needs it. Example: two
        /// AddDiscount actions and one DeleteDiscount produce a single CAN_INCREASE_AND_DISCOUNT
        /// check. If it fails, the message lists "AddDiscount, AddDiscount, DeleteDiscount".
        /// </summary>
        private void PreCheckActionsPermissions()
        {
            session.Actions
                .SelectMany(action => GetRequiredPermissions(action), (action, permission) => new { action, permission })
                .GroupBy(a => a.permission, a => a.action)
                .Select(actionsByPermission => actionsByPermission)
                .ForEach(permissionActions => CheckPermission(context.User, permissionActions.Key, permissionActions));
        }

        /// <summary>
        /// Maps an action's type to the permissions checked before any write. An empty result means
        /// this stage demands no permission for that action. Because each branch ends with yield
        /// break, the first matching type test wins. An action type with no branch throws
        /// NotSupportedException, so every new action type needs a branch here, even an empty one.
        /// </summary>
        private IEnumerable<Permission> GetRequiredPermissions(IEditActionBase editAction)
        {
            if (editAction is CreateOrder)
            {
                // Creating an order requires only the general right to have orders at this stage.
                yield return Permission.CAN_HAVE_ORDERS;
                yield break;
            }

            // Both ways of creating a delivery order need the delivery editing permission.
            if (editAction is CreateDeliveryOrder)
            {
                yield return Permission.CAN_EDIT_DELIVERY;
                yield break;
            }

            if (editAction is CreateDeliveryOrderWithPredefinedId)
            {
                yield return Permission.CAN_EDIT_DELIVERY;
                yield break;
            }

            if (editAction is SetOrderType)
            {
                yield break;
            }

            if (editAction is AddOrderGuest)
            {
                yield break;
            }

            if (editAction is AddOrderGuestWithId)
            {
                yield break;
            }

            if (editAction is ChangeEstimatedOrderGuestsCount)
            {
                yield break;
            }

            if (editAction is AddOrderItemProduct)
            {
                yield break;
            }

            if (editAction is AddOrderItemProductWithPredefinedId)
            {
                yield break;
            }

            if (editAction is AddOrderItemProductWithPredefinedIdAndSpecificCourse)
            {
                yield break;
            }

            if (editAction is AddOrderItemProductWithSpecificCourse)
            {
                yield break;
            }

            if (editAction is AddOrderItemModifier)
            {
                yield break;
            }

            if (editAction is AddOrderItemModifierWithPredefinedId)
            {
                yield break;
            }

            if (editAction is ChangeOrderItemProductAmount)
            {
                yield break;
            }

            if (editAction is ChangeOrderItemProductCourse)
            {
                yield break;
            }

            if (editAction is MoveOrderItemProduct)
            {
                yield break;
            }

            if (editAction is ChangeOrderItemModifierAmount)
            {
                yield break;
            }

            if (editAction is ServeOrderItemProduct)
            {
                yield break;
            }

            if (editAction is UnserveOrderItemProduct)
            {
                yield break;
            }

            if (editAction is GroupOrderItemProducts)
            {
                yield break;
            }

            if (editAction is UngroupOrderItemProducts)
            {
                yield break;
            }

            if (editAction is DeleteOrderGuest)
            {
                yield break;
            }

            if (editAction is RenameOrderGuest)
            {
                yield break;
            }

            if (editAction is DeleteOrderItemProduct)
            {
                yield break;
            }

            if (editAction is DeleteOrderItemModifier)
            {
                yield break;
            }

            // Deleting printed items or modifiers needs a permission of its own, while the other
            // deletions above demand none at this stage.
            if (editAction is DeletePrintedOrderItemProduct)
            {
                yield return Permission.CAN_DELETE_PRINTED;
                yield break;
            }

            if (editAction is DeletePrintedOrderItemModifier)
            {
                yield return Permission.CAN_DELETE_PRINTED;
                yield break;
            }

            if (editAction is ChangeOrderItemComment)
            {
                yield break;
            }

            if (editAction is DeleteOrderItemComment)
            {
                yield break;
            }

            if (editAction is ChangeOrderItemWaiter)
            {
                yield break;
            }

            // Fixed and flexible-sum discounts, and their deletion, share the general discount
            // permission.
            if (editAction is AddDiscount)
            {
                yield return Permission.CAN_INCREASE_AND_DISCOUNT;
                yield break;
            }

            if (editAction is AddFlexibleSumDiscount)
            {
                yield return Permission.CAN_INCREASE_AND_DISCOUNT;
                yield break;
            }

            // Card-number discounts yield two permissions. Each is grouped and checked on its own,
            // so the user must hold both.
            if (editAction is AddDiscountByCardNumber)
            {
                yield return Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD;
                yield return Permission.CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER;
                yield break;
            }

            if (editAction is AddFlexibleSumDiscountByCardNumber)
            {
                yield return Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD;
                yield return Permission.CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER;
                yield break;
            }

            if (editAction is ChangeSelectiveDiscount)
            {
                yield break;
            }

            if (editAction is DeleteDiscount)
            {
                yield return Permission.CAN_INCREASE_AND_DISCOUNT;
                yield break;
            }

            // Every payment item action needs the payment administration permission.
            if (editAction is AddPaymentItem)
            {
                yield return Permission.PAYMENT_SYSTEM_ADMINISTRATION;
                yield break;
            }

            if (editAction is AddPreliminaryPaymentItem)
            {
                yield return Permission.PAYMENT_SYSTEM_ADMINISTRATION;
                yield break;
            }

            if (editAction is AddExternalPaymentItem)
            {
                yield return Permission.PAYMENT_SYSTEM_ADMINISTRATION;
                yield break;
            }

            if (editAction is ChangePaymentItemSum)
            {
                yield return Permission.PAYMENT_SYSTEM_ADMINISTRATION;
                yield break;
            }

            if (editAction is ChangePreliminaryPaymentItemSum)
            {
                yield return Permission.PAYMENT_SYSTEM_ADMINISTRATION;
                yield break;
            }

            if (editAction is DeletePaymentItem)
            {
                yield return Permission.PAYMENT_SYSTEM_ADMINISTRATION;
                yield break;
            }

            if (editAction is DeletePreliminaryPaymentItem)
            {
                yield return Permission.PAYMENT_SYSTEM_ADMINISTRATION;
                yield break;
            }

            // Deleting an external payment needs the payment administration permission and also a
            // dedicated external-payment permission, both checked separately.
            if (editAction is DeleteExternalPaymentItem)
            {
                yield return Permission.PAYMENT_SYSTEM_ADMINISTRATION;
                yield return Permission.CAN_DELETE_EXTERNAL_PAYMENTS;
                yield break;
            }

            // Street, client, delivery and reserve actions from here on demand no permission at
            // this stage.
            if (editAction is CreateStreetWithPredefinedId)
            {
                yield break;
            }

            if (editAction is CreateStreet)
            {
                yield break;
            }

            if (editAction is ChangeStreetName)
            {
                yield break;
            }

            if (editAction is DeleteOrRestoreStreet)
            {
                yield break;
            }

            if (editAction is CreateClient)
            {
                yield break;
            }

            if (editAction is ChangeClientLinkedCounteragent)
            {
                yield break;
            }

            if (editAction is ChangeClientName)
            {
                yield break;
            }

            if (editAction is ChangeClientSurname)
            {
                yield break;
            }

            if (editAction is ChangeClientNick)
            {
                yield break;
            }

            if (editAction is ChangeClientCardNumber)
            {
                yield break;
            }

            if (editAction is ChangeClientComment)
            {
                yield break;
            }

            if (editAction is ChangeClientPhones)
            {
                yield break;
            }

            if (editAction is ChangeClientEmails)
            {
                yield break;
            }

            if (editAction is ChangeClientAddresses)
            {
                yield break;
            }

            if (editAction is ChangeClientMainAddressIndex)
            {
                yield break;
            }

            if (editAction is ChangeClientBlacklistInfo)
            {
                yield break;
            }

            if (editAction is ChangeClientBraratroNetId)
            {
                yield break;
            }

            if (editAction is ChangeClientBraratroBizId)
            {
                yield break;
            }

            if (editAction is CreateDelivery)
            {
                yield break;
            }

            if (editAction is ChangeDeliveryProblemStatus)
            {
                yield break;
            }

            if (editAction is ChangeDeliveryProblemComment)
            {
                yield break;
            }

            if (editAction is ChangeDeliveryPhone)
            {
                yield break;
            }

            if (editAction is ChangeDeliveryEmail)
            {
                yield break;
            }

            if (editAction is ChangeDeliveryComment)
            {
                yield break;
            }

            if (editAction is ChangeDeliveryExpectedDeliverTime)
            {
                yield break;
            }

            if (editAction is ChangeDeliveryOrderPredictedCookingCompleteTime)
            {
                yield break;
            }

            if (editAction is ChangeDeliveryPredictedDeliveryTime)
            {
                yield break;
            }

            if (editAction is ChangeDeliveryAddress)
            {
                yield break;
            }

            if (editAction is ChangeDeliveryCourier)
            {
                yield break;
            }

            if (editAction is SetDeliveryConfirmed)
            {
                yield break;
            }

            if (editAction is ChangeDeliveryConfirmTime)
            {
                yield break;
            }

            if (editAction is SetDeliveryUnconfirmed)
            {
                yield break;
            }

            if (editAction is SetDeliveryUndelivered)
            {
                yield break;
            }

            if (editAction is SetDeliveryDelivered)
            {
                yield break;
            }

            if (editAction is ChangeDeliveryActualDeliverTime)
            {
                yield break;
            }

            if (editAction is ChangeDeliveryDuration)
            {
                yield break;
            }

            if (editAction is ChangeDeliveryOperator)
            {
                yield break;
            }

            if (editAction is ChangeDeliverySplitBetweenPersons)
            {
                yield break;
            }

            if (editAction is SetDeliveryCustomerAuthorizedInBraratroNet)
            {
                yield break;
            }

            if (editAction is SetDeliveryCustomerAuthorizedInBraratroBiz)
            {
                yield break;
            }

            if (editAction is ChangeDeliveryPersonsCount)
            {
                yield break;
            }

            if (editAction is ChangeDeliveryMarketingSource)
            {
                yield break;
            }

            if (editAction is ChangeDeliveryLocation)
            {
                yield break;
            }

            if (editAction is CreateReserve)
            {
                yield break;
            }

            if (editAction is CreateBanquet)
            {
                yield break;
            }

            if (editAction is CreateBanquetFromOrder)
            {
                yield break;
            }

            if (editAction is ChangeReserveComment)
            {
                yield break;
            }

            if (editAction is ChangeReserveDuration)
            {
                yield break;
            }

            if (editAction is ChangeReserveEstimatedStartTime)
            {
                yield break;
            }

            if (editAction is ChangeReserveGuestsCount)
            {
                yield break;
            }

            if (editAction is ChangeReserveTables)
            {
                yield break;
            }

            if (editAction is ChangeReserveReminder)
            {
                yield break;
            }

            if (editAction is BindReserveToOrder)
            {
                yield break;
            }

            if (editAction is ActivateReserve)
            {
                yield break;
            }

            if (editAction is ReopenReserve)
            {
                yield break;
            }

            if (editAction is RecoverCorruptedReserve)
            {
                yield break;
            }

            if (editAction is StartBanquet)
            {
                yield break;
            }

            if (editAction is ChangeOrderOriginName)
            {
                yield break;
            }

            if (editAction is MoveOrderItemProductToAnotherOrder)
            {
                yield break;
            }

            if (editAction is ResetIsPrintedDeliveryBillActual)
            {
                yield break;
            }

            // Reached only when no branch above matched the action's type, and its message carries
            // the type's full name.
            throw new NotSupportedException(editAction.GetType().FullName);
        }

        /// <summary>
        /// Collects the distinct ids that the actions report as lockable and resolves them with
        /// Get. Ids from GetCreateOrUpdateEntitiesImpl that are not already among them are resolved
        /// with TryGet, and those not found are dropped. Every resolved entity is then cast to
        /// ILockable.
        /// </summary>
        private ILockable[] GetLockableEntities()
        {
            var lockableEntitiesIds = session.Actions.SelectMany(a => a.GetLockableEntitiesIds()).Distinct().ToList();
            return GetCreateOrUpdateEntitiesImpl().Distinct().Except(lockableEntitiesIds)
                .Select(id => Services.FrontEntities.TryGet<IFrontEntity>(id))
                .Where(entity => entity != null)
                .Concat(lockableEntitiesIds.Select(id => Services.FrontEntities.Get<IFrontEntity>(id)))
                .Cast<ILockable>()
                .ToArray();
        }

        /// <summary>
        /// Takes one lock over all lockable entities at once. When there are none it returns
        /// without adding a lock holder.
        /// </summary>
        public void LockEntities()
        {
            var lockableEntities = GetLockableEntities();
            if (lockableEntities.Length == 0)
            {
                return;
            }

            // The lock request includes the caller's token together with the entities the session
            // will touch.
            var detailedLock = Services.Locks.GetDetailedLock<ILockable>(lockedObjectsToken, lockableEntities);
            // On failure the holding user, when known, is projected to the API user type, and the
            // holding terminal's name is passed on. The caller can then report who holds the
            // objects.
            if (!detailedLock.LockHolder.IsSuccessLock)
            {
                IxteMexApiV4::IxteMex.Api.V4.Data.Security.IUser lockedUser = null;
                if (detailedLock.LockedUser != null)
                {
                    lockedUser = Projector.CreateFrom(detailedLock.LockedUser);
                }
                throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.", detailedLock.LockedTerminalName, lockedUser);
            }

            // Kept in the context so that Submit passes its locked objects to the front-entity
            // save and Dispose releases it.
            context.LocksOnEntities.Add(detailedLock.LockHolder);
        }

        /// <summary>
        /// Saves changed common entities first and then front entities, each only when something of
        /// that kind changed. It builds the result from both lists, so the revisions it returns are
        /// the ones after saving.
        /// </summary>
        public ISubmittedEntities Submit()
        {
            var changedCommonEntities = context.CachedEntities.GetChangedCommonEntities();
            if (changedCommonEntities.Count > 0)
            {
                Services.CommonEntities.Save(changedCommonEntities);
            }

            var changedFrontEntities = context.CachedEntities.GetChangedFrontEntities();
            if (changedFrontEntities.Count > 0)
            {
                // The lock token comes from the holders LockEntities added, combined by
                // GetLockedObjectsToken. The first argument is a fixed true.
                Services.FrontEntities.Save(true, GetLockedObjectsToken(context), changedFrontEntities);
            }

            return GetSubmittedEntities(changedFrontEntities, changedCommonEntities);
        }

        /// <summary>
        /// Disposes the session and then every lock holder collected for it.
        /// </summary>
        public void Dispose()
        {
            session.Dispose();
            context.LocksOnEntities.Dispose();
        }

        /// <summary>
        /// Runs each recorded converter against the saved entities and drops converters that return
        /// null. It then records the new revision of each saved entity: SyncRevision for
        /// synchronized front entities and LocalRevision for common ones.
        /// </summary>
        private ISubmittedEntities GetSubmittedEntities(IReadOnlyCollection<IFrontEntity> changedFrontEntities, IReadOnlyCollection<ICommonEntity> changedCommonEntities)
        {
            // One projection cache is shared by every converter in this call and is handed to each
            // Projector call.
            var cache = new Dictionary<Guid, IxteMex.Api.Data.Entity>();
            var changedEntities = changedFrontEntities.Union<Brarovo.Framework.Data.IEntity>(changedCommonEntities);
            var createdEntities = actionNumbersToCreatedApiEntities
                .Select(kvp => new { ActionNumber = kvp.Key, Entity = kvp.Value.ConvertIfExists(cache, changedEntities) })
                .Where(kvp => kvp.Entity != null)
                .ToDictionary(kvp => kvp.ActionNumber, kvp => kvp.Entity);
            // Front entities that are not ISynchronizedFrontEntity get no revision. ToDictionary
            // and Add both throw on a repeated id.
            var changedEntityRevisions = changedFrontEntities.OfType<ISynchronizedFrontEntity>().ToDictionary(entity => entity.Id, entity => entity.SyncRevision);
            changedCommonEntities.ForEach(entity => changedEntityRevisions.Add(entity.Id, entity.LocalRevision));
            return new SubmittedEntities(createdEntities, session.Number, changedEntityRevisions);
        }

        /// <summary>
        /// Result returned to the API caller. It holds the created entities keyed by the number of
        /// the action that created them, the session number that their stubs must carry, and the
        /// saved revisions keyed by entity id.
        /// </summary>
        [Serializable]
        private sealed class SubmittedEntities : ISubmittedEntities
        {
            readonly int sessionNumber;
            readonly IDictionary<int, IEntity> stubs;
            readonly IDictionary<Guid, int> updatedEntityRevisions;

            internal SubmittedEntities(IDictionary<int, IEntity> stubs, int sessionNumber, IDictionary<Guid, int> updatedEntityRevisions)
            {
                this.stubs = stubs;
                this.sessionNumber = sessionNumber;
                this.updatedEntityRevisions = updatedEntityRevisions;
            }

            /// <summary>
            /// Only entities saved in this submit have a revision here. Any other id, whatever T
            /// is, throws EntityNotFoundException naming T.
            /// </summary>
            public int GetRevision<T>(Guid id) where T : IEntity
            {
                int version;
                if (updatedEntityRevisions.TryGetValue(id, out version))
                {
                    return version;
                }
                throw new EntityNotFoundException(id, typeof (T));
            }

            /// <summary>
            /// Every Get overload below works the same way. It casts the stub to NewEntityStub,
            /// rejects stubs from another session, and indexes by action number. A stub whose
            /// converter returned null has no entry, so the indexer then throws
            /// KeyNotFoundException.
            /// </summary>
            public IOrderItemGuest Get(INewOrderItemGuestStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;
                if (stub.SessionNumber != sessionNumber)
                {
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
                }
                return (IOrderItemGuest)stubs[stub.ActionNumber];
            }

            public IOrderItemProduct Get(INewOrderItemProductStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;
                if (stub.SessionNumber != sessionNumber)
                {
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
                }
                return (IOrderItemProduct)stubs[stub.ActionNumber];
            }

            public IOrderItemModifier Get(INewOrderItemModifierStub entityStub)
            {
                var stub = (NewEntityStub) entityStub;
                if (stub.SessionNumber != sessionNumber)
                {
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
                }
                return (IOrderItemModifier) stubs[stub.ActionNumber];
            }

            /// <summary>
            /// The cast to IOrder fails if the action at that number created some other kind of
            /// entity.
            /// </summary>
            public IOrder Get(INewOrderStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;
                if (stub.SessionNumber != sessionNumber)
                {
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
                }
                return (IOrder)stubs[stub.ActionNumber];
            }

            public IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDeliveryOrder Get(INewDeliveryOrderStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;
                if (stub.SessionNumber != sessionNumber)
                {
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
                }
                return (IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDeliveryOrder)stubs[stub.ActionNumber];
            }

            public IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IDelivery Get(INewDeliveryStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;
                if (stub.SessionNumber != sessionNumber)
                {
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
                }
                return (IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IDelivery)stubs[stub.ActionNumber];
            }

            public IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IReserve Get(INewReserveStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;
                if (stub.SessionNumber != sessionNumber)
                {
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
                }
                return (IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IReserve)stubs[stub.ActionNumber];
            }

            public IStreet Get(INewStreetStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;
                if (stub.SessionNumber != sessionNumber)
                {
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
                }
                return (IStreet)stubs[stub.ActionNumber];
            }

            public IClient Get(INewClientStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;
                if (stub.SessionNumber != sessionNumber)
                {
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
                }
                return (IClient)stubs[stub.ActionNumber];
            }

            public IxteMexApiV4::IxteMex.Api.V4.Data.Payments.IPaymentItem Get(INewPaymentItemStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;
                if (stub.SessionNumber != sessionNumber)
                {
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
                }
                return (IxteMexApiV4::IxteMex.Api.V4.Data.Payments.IPaymentItem) stubs[stub.ActionNumber];
            }
        }

        /// <summary>
        /// A new stub is read from the dictionary keyed by action number. An existing one comes
        /// from the guest cache, or else from the guests of its parent order's builder. GetOrder
        /// resolves and caches that builder, and the guest is cached too, so later actions edit the
        /// same object. SingleOrDefault throws if two guests share the id.
        /// </summary>
        internal static IBaseOrderGuest GetOrderItemGuest(IDictionary<int, object> entityStubs, CachedEntities cache, IOrderItemGuestStub entityStub)
        {
            if (entityStub is INewOrderItemGuestStub)
            {
                return (IBaseOrderGuest)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            IBaseOrderGuest cachedEntity;
            if (cache.OrderItemGuests.TryGetValue(((ExistingEntityStub)entityStub).Id, out cachedEntity))
            {
                return cachedEntity;
            }

            var existingEntityStub = (ExistingOrderItemGuestStub)entityStub;
            var orderBuilder = GetOrder(entityStubs, cache, existingEntityStub.Order);
            var entityId = existingEntityStub.Id;
            cachedEntity = orderBuilder.Guests.SingleOrDefault(c => c.Id == entityId);
            if (cachedEntity == null)
            {
                throw new EntityNotFoundException(entityId, typeof(IOrderItemGuest));
            }
            // Add would throw on a duplicate key, but this point is reached only after a failed
            // cache lookup for the same id.
            cache.OrderItemGuests.Add(cachedEntity.Id, cachedEntity);
            return cachedEntity;
        }

        /// <summary>
        /// Resolves products the same way as guests, but searches the order builder's legacy items
        /// and caches the result in OrderItemProducts.
        /// </summary>
        internal static IRootOrderItemBuilder GetOrderItemProduct(IDictionary<int, object> entityStubs, CachedEntities cache, IOrderItemProductStub entityStub)
        {
            if (entityStub is INewOrderItemProductStub)
            {
                return (IRootOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            IRootOrderItemBuilder cachedEntity;
            if (cache.OrderItemProducts.TryGetValue(((ExistingEntityStub)entityStub).Id, out cachedEntity))
            {
                return cachedEntity;
            }

            var existingEntityStub = (ExistingOrderItemProductStub)entityStub;
            var orderBuilder = GetOrder(entityStubs, cache, existingEntityStub.Order);
            var entityId = existingEntityStub.Id;
            cachedEntity = orderBuilder.GetLegacyItems().SingleOrDefault(c => c.Id == entityId);
            if (cachedEntity == null)
            {
                throw new EntityNotFoundException(entityId, typeof(IOrderItemProduct));
            }
            cache.OrderItemProducts.Add(cachedEntity.Id, cachedEntity);
            return cachedEntity;
        }

        /// <summary>
        /// Resolves a modifier through a three-step chain: the modifier cache, then its parent
        /// product through GetOrderItemProduct, then that product's order through GetOrder. Each
        /// step caches what it loads, so a second modifier of the same product costs only lookups.
        /// </summary>
        internal static IChoiceBindingEntryBuilder GetOrderItemModifier(IDictionary<int, object> entityStubs, CachedEntities cache, IOrderItemModifierStub entityStub)
        {
            if (entityStub is INewOrderItemModifierStub)
            {
                return (IChoiceBindingEntryBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            IChoiceBindingEntryBuilder cachedEntity;
            if (cache.OrderItemModifiers.TryGetValue(((ExistingEntityStub)entityStub).Id, out cachedEntity))
            {
                return cachedEntity;
            }

            var existingEntityStub = (ExistingOrderItemModifierStub)entityStub;
            var orderBuilder = GetOrderItemProduct(entityStubs, cache, existingEntityStub.OrderItemProduct);
            var entityId = existingEntityStub.Id;
            cachedEntity = orderBuilder.GetChoiceBindingEntries().SingleOrDefault(c => c.Id == entityId);
            if (cachedEntity == null)
            {
                throw new EntityNotFoundException(entityId, typeof(IOrderItemModifier));
            }
            cache.OrderItemModifiers.Add(cachedEntity.Id, cachedEntity);
            return cachedEntity;
        }

        /// <summary>
        /// A new order stub is taken from the dictionary as created. An existing one goes through
        /// the id overload, which may load and cache a builder.
        /// </summary>
        internal static IBaseOrderBuilder GetOrder(IDictionary<int, object> entityStubs, CachedEntities cache, IOrderStub entityStub)
        {
            if (entityStub is INewOrderStub)
            {
                return (IBaseOrderBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }
            return GetOrder(cache, ((ExistingEntityStub)entityStub).Id);
        }

        /// <summary>
        /// Delivery orders are looked up first. A loaded delivery order is cached under
        /// DeliveryOrders rather than Orders, so GetDeliveryOrder later returns the same builder.
        /// Keeping one builder per id means every action in the session edits the same copy.
        /// </summary>
        internal static IBaseOrderBuilder GetOrder(CachedEntities cache, Guid entityId)
        {
            if (cache.DeliveryOrders.ContainsKey(entityId))
            {
                return cache.DeliveryOrders[entityId];
            }

            if (cache.Orders.ContainsKey(entityId))
            {
                return cache.Orders[entityId];
            }

            // If Get returns null, this check turns that into the API's EntityNotFoundException,
            // reported with the IOrder type.
            var entity = Services.FrontEntities.Get<IBaseOrderEntity>(entityId);
            if (entity == null)
            {
                throw new EntityNotFoundException(entityId, typeof(IOrder));
            }

            // Delivery orders get their own builder type, which GetDeliveryOrder and the delivery
            // checks rely on.
            if (entity is IDeliveryOrderEntity)
            {
                var deliveryOrderBuilder = ((IDeliveryOrderEntity)entity).CreateBuilder();
                cache.DeliveryOrders.Add(entityId, deliveryOrderBuilder);
                return deliveryOrderBuilder;
            }
            var orderBuilder = entity.CreateBuilder();
            cache.Orders.Add(entityId, orderBuilder);
            return orderBuilder;
        }

        /// <summary>
        /// A new delivery order stub is read from the dictionary. An existing one is resolved by id
        /// through the delivery-order cache.
        /// </summary>
        internal static IDeliveryOrderBuilder GetDeliveryOrder(IDictionary<int, object> entityStubs, CachedEntities cache, IDeliveryOrderStub entityStub)
        {
            if (entityStub is INewDeliveryOrderStub)
            {
                return (IDeliveryOrderBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            return GetDeliveryOrder(cache, ((ExistingEntityStub)entityStub).Id);
        }

        /// <summary>
        /// Checks only the DeliveryOrders cache. GetOrder caches delivery orders there too, so an
        /// order first reached through GetOrder is found here.
        /// </summary>
        internal static IDeliveryOrderBuilder GetDeliveryOrder(CachedEntities cache, Guid entityId)
        {
            if (cache.DeliveryOrders.ContainsKey(entityId))
            {
                return cache.DeliveryOrders[entityId];
            }

            var entity = Services.FrontEntities.Get<IDeliveryOrderEntity>(entityId);
            if (entity == null)
            {
                throw new EntityNotFoundException(entityId, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDeliveryOrder));
            }
            var orderBuilder = entity.CreateBuilder();
            cache.DeliveryOrders.Add(entityId, orderBuilder);
            return orderBuilder;
        }

        /// <summary>
        /// A new delivery stub is read from the dictionary. An existing one goes through
        /// GetDeliveryCustom.
        /// </summary>
        internal static IDelivery GetDelivery(IDictionary<int, object> entityStubs, CachedEntities cache, IDeliveryStub entityStub)
        {
            if (entityStub is INewDeliveryStub)
            {
                return (IDelivery)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            return GetDelivery(cache, ((ExistingEntityStub)entityStub).Id);
        }

        internal static IDelivery GetDelivery(CachedEntities cache, Guid entityId)
        {
            return GetDeliveryCustom(cache, entityId);
        }

        /// <summary>
        /// Merges the locked objects of every lock holder in the context into one token. With no
        /// holders, it combines an empty sequence.
        /// </summary>
        internal static ILockedObjectsToken GetLockedObjectsToken(SessionContext context)
        {
            return LockedObjectsTokenExtensions.Concat(context.LocksOnEntities.Cast<ILockHolder>().Select(l => l.LockedObjects));
        }

        /// <summary>
        /// A delivery is found in the delivery cache first. Next come the deliveries of the cached
        /// delivery-order builders, and only then a query over the delivery-order front entities
        /// whose delivery has the id. Both SingleOrDefault calls throw when more than one delivery
        /// matches. A found delivery is cached so repeated lookups return the same object.
        /// </summary>
        private static IDelivery GetDeliveryCustom(CachedEntities cache, Guid entityId)
        {
            if (cache.Deliveries.ContainsKey(entityId))
            {
                return cache.Deliveries[entityId];
            }

            var delivery = cache.DeliveryOrders.Values.Select(o => o.Delivery).SingleOrDefault(d => d.Id == entityId)
                ?? Services.FrontEntities.GetAll<IDeliveryOrderEntity>(o => o.Delivery.Id == entityId).Select(o => o.Delivery).SingleOrDefault();
            if (delivery == null)
            {
                throw new EntityNotFoundException(entityId, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IDelivery));
            }
            cache.Deliveries.Add(entityId, delivery);
            return delivery;
        }

        /// <summary>
        /// A new reserve stub is read from the dictionary. An existing one is loaded once by id and
        /// cached.
        /// </summary>
        internal static IReserveBuilder GetReserve(IDictionary<int, object> entityStubs, CachedEntities cache, IReserveStub entityStub)
        {
            if (entityStub is INewReserveStub)
            {
                return (IReserveBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }
            return GetReserve(cache, ((ExistingEntityStub)entityStub).Id);
        }

        /// <summary>
        /// Loads from front entities and caches the builder, so every action in the session edits
        /// one reserve builder.
        /// </summary>
        internal static IReserveBuilder GetReserve(CachedEntities cache, Guid entityId)
        {
            if (cache.Reserves.ContainsKey(entityId))
            {
                return cache.Reserves[entityId];
            }

            var entity = Services.FrontEntities.Get<IReserveEntity>(entityId);
            if (entity == null)
            {
                throw new EntityNotFoundException(entityId, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IReserve));
            }
            var reserveBuilder = entity.CreateBuilder();
            cache.Reserves.Add(entityId, reserveBuilder);
            return reserveBuilder;
        }

        /// <summary>
        /// A new street stub is read from the dictionary. An existing one is resolved by id.
        /// </summary>
        internal static IStreetBuilder GetStreet(IDictionary<int, object> entityStubs, CachedEntities cache, IStreetStub entityStub)
        {
            if (entityStub is INewStreetStub)
            {
                return (IStreetBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }
            return GetStreet(cache, ((ExistingEntityStub)entityStub).Id);
        }

        /// <summary>
        /// Streets are loaded through CommonEntities, not FrontEntities. Their builders are cached
        /// the same way as orders.
        /// </summary>
        internal static IStreetBuilder GetStreet(CachedEntities cache, Guid entityId)
        {
            if (cache.Streets.ContainsKey(entityId))
            {
                return cache.Streets[entityId];
            }

            var entity = Services.CommonEntities.Get<IStreetEntity>(entityId);
            if (entity == null)
            {
                throw new EntityNotFoundException(entityId, typeof(IStreet));
            }
            var streetBuilder = entity.CreateBuilder();
            cache.Streets.Add(entityId, streetBuilder);
            return streetBuilder;
        }

        /// <summary>
        /// A new client stub is read from the dictionary. An existing one is resolved by id.
        /// </summary>
        internal static ICustomerBuilder GetClient(IDictionary<int, object> entityStubs, CachedEntities cache, IClientStub entityStub)
        {
            if (entityStub is INewClientStub)
            {
                return (ICustomerBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            return GetClient(cache, ((ExistingEntityStub)entityStub).Id);
        }

        /// <summary>
        /// Clients are also common entities, loaded from CommonEntities and cached under Clients.
        /// </summary>
        internal static ICustomerBuilder GetClient(CachedEntities cache, Guid entityId)
        {
            if (cache.Clients.ContainsKey(entityId))
            {
                return cache.Clients[entityId];
            }

            var entity = Services.CommonEntities.Get<ICustomerEntity>(entityId);
            if (entity == null)
            {
                throw new EntityNotFoundException(entityId, typeof(IClient));
            }
            var customerBuilder = entity.CreateBuilder();
            cache.Clients.Add(entityId, customerBuilder);
            return customerBuilder;
        }

        /// <summary>
        /// Resolves payment items the same way as guests: the payment cache first, then the
        /// Payments of the parent order builder, with the result cached under PaymentItems.
        /// </summary>
        internal static IPaymentItem GetPaymentItem(IDictionary<int, object> entityStubs, CachedEntities cache, IPaymentItemStub entityStub)
        {
            if (entityStub is INewPaymentItemStub)
            {
                return (IPaymentItem)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            IPaymentItem cachedEntity;
            if (cache.PaymentItems.TryGetValue(((ExistingEntityStub)entityStub).Id, out cachedEntity))
            {
                return cachedEntity;
            }

            var existingEntityStub = (ExistingPaymentItemStub)entityStub;
            var orderBuilder = GetOrder(entityStubs, cache, existingEntityStub.Order);
            var entityId = existingEntityStub.Id;
            cachedEntity = orderBuilder.Payments.SingleOrDefault(c => c.Id == entityId);
            if (cachedEntity == null)
            {
                throw new EntityNotFoundException(entityId, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Payments.IPaymentItem));
            }
            cache.PaymentItems.Add(cachedEntity.Id, cachedEntity);
            return cachedEntity;
        }

        /// <summary>
        /// Each lookup below maps an API reference entity to the server entity with the same Id
        /// through ServerEntities. None of them checks the argument or the result for null.
        /// </summary>
        internal static Brarovo.CashServer.Services.Data.ITable GetTable(IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections.ITable entity)
        {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.ITable>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.IOrderType GetOrderType(IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IOrderType entity)
        {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IOrderType>(entity.Id);
        }

        internal static IProduct GetProduct(IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProduct entity)
        {
            return Services.ServerEntities.Get<IProduct>(entity.Id);
        }

        internal static IProductGroup GetProductGroup(IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductGroup entity)
        {
            return Services.ServerEntities.Get<IProductGroup>(entity.Id);
        }

        internal static IUser GetUser(IxteMexApiV4::IxteMex.Api.V4.Data.Security.IUser entity)
        {
            return Services.ServerEntities.Get<IUser>(entity.Id);
        }

        internal static IBaseDiscountType GetDiscountType(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountType entity)
        {
            return Services.ServerEntities.Get<IBaseDiscountType>(entity.Id);
        }

        internal static IDiscountCard GetDiscountCard(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountCard entity)
        {
            return Services.ServerEntities.Get<IDiscountCard>(entity.Id);
        }

        internal static IPaymentType GetPaymentType(IxteMexApiV4::IxteMex.Api.V4.Data.Payments.IPaymentType entity)
        {
            return Services.ServerEntities.Get<IPaymentType>(entity.Id);
        }

        internal static ICity GetCity(IxteMexApiV4::IxteMex.Api.V4.Data.Brd.ICity entity)
        {
            return Services.ServerEntities.Get<ICity>(entity.Id);
        }

        internal static IClientPriceCategory GetPriceCategory(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IPriceCategory entity)
        {
            return Services.ServerEntities.Get<IClientPriceCategory>(entity.Id);
        }

        internal static IMarketingSource GetMarketingSource(IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IMarketingSource entity)
        {
            return Services.ServerEntities.Get<IMarketingSource>(entity.Id);
        }

        /// <summary>
        /// Each overload wraps a builder or entity created by an action in a converter. A converter
        /// runs only in GetSubmittedEntities, after the saves, when the saved entities are
        /// available to search.
        /// </summary>
        internal static ICreatedCashServerEntityToApiEntityConverter ConvertCreatedEntityToApiEntity(IBaseOrderBuilder entity)
        {
            return new CreatedCashServer_Services_Data_Orders_IBaseOrderEntityToApiEntityConverter(entity);
        }

        internal static ICreatedCashServerEntityToApiEntityConverter ConvertCreatedEntityToApiEntity(IDeliveryOrderBuilder entity)
        {
            return new CreatedCashServer_Services_Data_Deliveries_IDeliveryOrderEntityToApiEntityConverter(entity);
        }

        internal static ICreatedCashServerEntityToApiEntityConverter ConvertCreatedEntityToApiEntity(IBaseOrderGuest entity)
        {
            return new CreatedCashServer_Services_Data_IBaseOrderGuestToApiEntityConverter(entity);
        }

        internal static ICreatedCashServerEntityToApiEntityConverter ConvertCreatedEntityToApiEntity(IRootOrderItemBuilder entity)
        {
            return new CreatedCashServer_Services_Data_Orders_IRootOrderItemToApiEntityConverter(entity);
        }

        internal static ICreatedCashServerEntityToApiEntityConverter ConvertCreatedEntityToApiEntity(IChoiceBindingEntryBuilder entity)
        {
            return new CreatedCashServer_Services_Data_Orders_IChoiceBindingEntryToApiEntityConverter(entity);
        }

        internal static ICreatedCashServerEntityToApiEntityConverter ConvertCreatedEntityToApiEntity(IPaymentItem entity)
        {
            return new CreatedCashServer_Services_Data_IPaymentItemToApiEntityConverter(entity);
        }

        internal static ICreatedCashServerEntityToApiEntityConverter ConvertCreatedEntityToApiEntity(IStreetBuilder entity)
        {
            return new CreatedCashServer_Services_Data_IStreetEntityToApiEntityConverter(entity);
        }

        internal static ICreatedCashServerEntityToApiEntityConverter ConvertCreatedEntityToApiEntity(ICustomerBuilder entity)
        {
            return new CreatedCashServer_Services_Data_ICustomerEntityToApiEntityConverter(entity);
        }

        internal static ICreatedCashServerEntityToApiEntityConverter ConvertCreatedEntityToApiEntity(IDelivery entity)
        {
            return new CreatedCashServer_Services_Data_IDeliveryToApiEntityConverter(entity);
        }

        internal static ICreatedCashServerEntityToApiEntityConverter ConvertCreatedEntityToApiEntity(IReserveBuilder entity)
        {
            return new CreatedCashServer_Services_Data_IReserveEntityToApiEntityConverter(entity);
        }

        /// <summary>
        /// Top-level entities are found among the saved entities by the builder's id. Single throws
        /// if the entity was not saved or appears twice.
        /// </summary>
        class CreatedCashServer_Services_Data_Orders_IBaseOrderEntityToApiEntityConverter : ICreatedCashServerEntityToApiEntityConverter
        {
            private readonly IBaseOrderBuilder builder;

            public CreatedCashServer_Services_Data_Orders_IBaseOrderEntityToApiEntityConverter(IBaseOrderBuilder builder)
            {
                this.builder = builder;
            }

            public IEntity ConvertIfExists(IDictionary<Guid, IxteMex.Api.Data.Entity> cache, IEnumerable<Brarovo.Framework.Data.IEntity> changedEntities)
            {
                var cashServerEntity = (IBaseOrderEntity)changedEntities.Single(e => e.Id == builder.Id);
                return Projector.CreateFrom(cashServerEntity, cache);
            }
        }

        class CreatedCashServer_Services_Data_Deliveries_IDeliveryOrderEntityToApiEntityConverter : ICreatedCashServerEntityToApiEntityConverter
        {
            private readonly IDeliveryOrderBuilder builder;

            public CreatedCashServer_Services_Data_Deliveries_IDeliveryOrderEntityToApiEntityConverter(IDeliveryOrderBuilder builder)
            {
                this.builder = builder;
            }

            public IEntity ConvertIfExists(IDictionary<Guid, IxteMex.Api.Data.Entity> cache, IEnumerable<Brarovo.Framework.Data.IEntity> changedEntities)
            {
                var cashServerEntity = (IDeliveryOrderEntity)changedEntities.Single(e => e.Id == builder.Id);
                return Projector.CreateFrom(cashServerEntity, cache);
            }
        }

        /// <summary>
        /// Child entities are searched inside each saved order. The order is projected first
        /// because the child's projection takes its parent API order. A guest found in no saved
        /// order yields null, and GetSubmittedEntities drops it.
        /// </summary>
        private class CreatedCashServer_Services_Data_IBaseOrderGuestToApiEntityConverter : ICreatedCashServerEntityToApiEntityConverter
        {
            private readonly IBaseOrderGuest entity;

            public CreatedCashServer_Services_Data_IBaseOrderGuestToApiEntityConverter(IBaseOrderGuest entity)
            {
                this.entity = entity;
            }

            public IEntity ConvertIfExists(IDictionary<Guid, IxteMex.Api.Data.Entity> cache, IEnumerable<Brarovo.Framework.Data.IEntity> changedEntities)
            {
                foreach (var cashServerEntity in changedEntities.OfType<IBaseOrderEntity>())
                {
                    foreach (var cashServerGuest in cashServerEntity.Guests)
                    {
                        if (cashServerGuest.Id == entity.Id)
                        {
                            var apiEntity = Projector.CreateFrom(cashServerEntity, cache);
                            return Projector.CreateFrom(entity, cache, apiEntity, cashServerEntity);
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Finds the saved order that holds an item with the builder's id, then projects the
        /// builder's ToRootOrderItem result with that order as parent.
        /// </summary>
        private class CreatedCashServer_Services_Data_Orders_IRootOrderItemToApiEntityConverter : ICreatedCashServerEntityToApiEntityConverter
        {
            private readonly IRootOrderItemBuilder builder;

            public CreatedCashServer_Services_Data_Orders_IRootOrderItemToApiEntityConverter(IRootOrderItemBuilder builder)
            {
                this.builder = builder;
            }

            public IEntity ConvertIfExists(IDictionary<Guid, IxteMex.Api.Data.Entity> cache, IEnumerable<Brarovo.Framework.Data.IEntity> changedEntities)
            {
                foreach (var cashServerEntity in changedEntities.OfType<IBaseOrderEntity>())
                {
                    foreach (var orderItem in cashServerEntity.GetLegacyItems())
                    {
                        if (orderItem.Id == builder.Id)
                        {
                            var apiOrder = Projector.CreateFrom(cashServerEntity, cache);
                            return Projector.CreateFrom(builder.ToRootOrderItem(), cache, apiOrder, cashServerEntity);
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Works through three levels: the saved order, the saved item that holds the modifier, and
        /// the modifier built from the builder. Each projection passes the previous one as its
        /// parent.
        /// </summary>
        private class CreatedCashServer_Services_Data_Orders_IChoiceBindingEntryToApiEntityConverter : ICreatedCashServerEntityToApiEntityConverter
        {
            private readonly IChoiceBindingEntryBuilder builder;

            public CreatedCashServer_Services_Data_Orders_IChoiceBindingEntryToApiEntityConverter(IChoiceBindingEntryBuilder builder)
            {
                this.builder = builder;
            }

            public IEntity ConvertIfExists(IDictionary<Guid, IxteMex.Api.Data.Entity> cache, IEnumerable<Brarovo.Framework.Data.IEntity> changedEntities)
            {
                foreach (var cashServerEntity in changedEntities.OfType<IBaseOrderEntity>())
                {
                    foreach (var orderItem in cashServerEntity.GetLegacyItems())
                    {
                        foreach (var choiceBindingEntry in orderItem.GetChoiceBindingEntries())
                        {
                            if (choiceBindingEntry.Id == builder.Id)
                            {
                                var apiOrder = Projector.CreateFrom(cashServerEntity, cache);
                                var apiOrderItem = Projector.CreateFrom(orderItem, cache, apiOrder, cashServerEntity);
                                return Projector.CreateFrom(builder.ToChoiceBindingEntry(), cache, apiOrderItem, cashServerEntity);
                            }
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Finds the saved order that holds the payment, projects that order, and projects the
        /// created payment item under it.
        /// </summary>
        private class CreatedCashServer_Services_Data_IPaymentItemToApiEntityConverter : ICreatedCashServerEntityToApiEntityConverter
        {
            private readonly IPaymentItem entity;

            public CreatedCashServer_Services_Data_IPaymentItemToApiEntityConverter(IPaymentItem entity)
            {
                this.entity = entity;
            }

            public IEntity ConvertIfExists(IDictionary<Guid, IxteMex.Api.Data.Entity> cache, IEnumerable<Brarovo.Framework.Data.IEntity> changedEntities)
            {
                foreach (var cashServerEntity in changedEntities.OfType<IBaseOrderEntity>())
                {
                    foreach (var cashServerPaymentItem in cashServerEntity.Payments)
                    {
                        if (cashServerPaymentItem.Id == entity.Id)
                        {
                            var apiOrder = Projector.CreateFrom(cashServerEntity, cache);
                            return Projector.CreateFrom(entity, cache, apiOrder, cashServerEntity);
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Streets are top-level common entities, so the street is read from the saved entities by
        /// id, like orders.
        /// </summary>
        private class CreatedCashServer_Services_Data_IStreetEntityToApiEntityConverter : ICreatedCashServerEntityToApiEntityConverter
        {
            private readonly IStreetBuilder builder;

            public CreatedCashServer_Services_Data_IStreetEntityToApiEntityConverter(IStreetBuilder builder)
            {
                this.builder = builder;
            }

            public IEntity ConvertIfExists(IDictionary<Guid, IxteMex.Api.Data.Entity> cache, IEnumerable<Brarovo.Framework.Data.IEntity> changedEntities)
            {
                var cashServerEntity = (IStreetEntity)changedEntities.Single(e => e.Id == builder.Id);
                return Projector.CreateFrom(cashServerEntity, cache);
            }
        }

        private class CreatedCashServer_Services_Data_ICustomerEntityToApiEntityConverter : ICreatedCashServerEntityToApiEntityConverter
        {
            private readonly ICustomerBuilder builder;

            public CreatedCashServer_Services_Data_ICustomerEntityToApiEntityConverter(ICustomerBuilder builder)
            {
                this.builder = builder;
            }

            public IEntity ConvertIfExists(IDictionary<Guid, IxteMex.Api.Data.Entity> cache, IEnumerable<Brarovo.Framework.Data.IEntity> changedEntities)
            {
                var cashServerEntity = (ICustomerEntity)changedEntities.Single(e => e.Id == builder.Id);
                return Projector.CreateFrom(cashServerEntity, cache);
            }
        }

        /// <summary>
        /// Projects the created delivery directly. It ignores the saved entities and never returns
        /// null, so a delivery created in the session always appears in the result.
        /// </summary>
        private class CreatedCashServer_Services_Data_IDeliveryToApiEntityConverter : ICreatedCashServerEntityToApiEntityConverter
        {
            private readonly IDelivery entity;

            public CreatedCashServer_Services_Data_IDeliveryToApiEntityConverter(IDelivery entity)
            {
                this.entity = entity;
            }

            public IEntity ConvertIfExists(IDictionary<Guid, IxteMex.Api.Data.Entity> cache, IEnumerable<Brarovo.Framework.Data.IEntity> changedEntities)
            {
                return Projector.CreateFrom(entity, cache);
            }
        }

        private class CreatedCashServer_Services_Data_IReserveEntityToApiEntityConverter : ICreatedCashServerEntityToApiEntityConverter
        {
            private readonly IReserveBuilder builder;

            public CreatedCashServer_Services_Data_IReserveEntityToApiEntityConverter(IReserveBuilder builder)
            {
                this.builder = builder;
            }

            public IEntity ConvertIfExists(IDictionary<Guid, IxteMex.Api.Data.Entity> cache, IEnumerable<Brarovo.Framework.Data.IEntity> changedEntities)
            {
                var cashServerEntity = (IReserveEntity)changedEntities.Single(e => e.Id == builder.Id);
                return Projector.CreateFrom(cashServerEntity, cache);
            }
        }

        /// <summary>
        /// Turns the two duplicate-discount service exceptions into EntityUsingException carrying
        /// the discount type id and the order id in its message. Other exceptions pass through
        /// unchanged.
        /// </summary>
        internal static void AddDiscountItem(IBaseOrderBuilder order, IDiscountItem discountItem)
        {
            try
            {
                Services.Discounts.AddOrderDiscountItem(order, discountItem, true);
            }
            catch (DiscountOrIncreaseAlreadyExistsException)
            {
                throw new EntityUsingException(discountItem.Type.Id, string.Format("Such discount or increase already in the order (Id = {0})", order.Id));
            }
            catch (ServiceFeeAlreadyExistsException)
            {
                throw new EntityUsingException(discountItem.Type.Id, string.Format("Such discount or increase belongs to service fee which is already in the order (Id = {0})", order.Id));
            }
        }

        /// <summary>
        /// Does nothing when the configuration allows several customers on one order. Otherwise it
        /// removes the card discounts whose customer is bound to the order, clears any applied
        /// price category and unbinds all customers. The discount filter reads CustomerIds lazily
        /// inside the loop, so the removal must stay before Clear or nothing would match.
        /// </summary>
        internal static void DeleteCustomersWithDiscountsIfRequired(IBaseOrderBuilder orderBuilder, IAuthData authData)
        {
            if (Services.RmsConfig.CanBindMultipleCustomersToOrder.Value)
            {
                return;
            }

            var orderDiscounts = orderBuilder.Discounts.Items
                    .Select(discount => new { discount, discountCard = discount as ICardDiscountItem })
                    .Where(a => a.discountCard?.CustomerId != null && orderBuilder.CustomerIds.Contains(a.discountCard.CustomerId.Value))
                    .Select(a => a.discountCard);
            foreach (var orderDiscount in orderDiscounts)
            {
                Services.Discounts.RemoveOrderDiscountItem(orderBuilder, orderDiscount, authData.User);
            }

            if (orderBuilder.AppliedPriceCategory != null)
            {
                Services.Orders.AssignPriceCategory(orderBuilder, null);
            }

            orderBuilder.CustomerIds.Clear();
        }

        /// <summary>
        /// Resolved from the Unity container on every access rather than stored, so each read may
        /// return whatever the container currently gives.
        /// </summary>
        internal static IPrintManager PrintManager { get { return UnityHelper.GetFactoryContainer().Resolve<IPrintManager>(); } }

        /// <summary>
        /// Replaces the client's phones with one Phone per DTO, keeping the value and main flag.
        /// </summary>
        internal static void SetClientPhones(IEnumerable<PhoneDto> phones, ICustomerBuilder client)
        {
            client.SetPhones(phones.Select(p => new Phone(p.PhoneValue, p.IsMain)));
        }

        /// <summary>
        /// Uses local DateTime.Now when no time is given. Passing now lets several updates share
        /// one timestamp.
        /// </summary>
        internal static void UpdateReserveModificationInfo(IReserveBuilder reserve, IUser user, DateTime? now = null)
        {
            reserve.Modified = now ?? DateTime.Now;
            reserve.ModifiedBy = user;
        }

        /// <summary>
        /// Maps each API cancel reason to the server's cause. Any other value, such as an
        /// out-of-range cast, throws ArgumentOutOfRangeException.
        /// </summary>
        internal static ReserveCancelCause ConvertCancelCause(ReserveCancelReason reason)
        {
            switch (reason)
            {
                case ReserveCancelReason.DidNotCome:
                    return ReserveCancelCause.NotArrived;
                case ReserveCancelReason.NoTable:
                    return ReserveCancelCause.NoSeatingAvailable;
                case ReserveCancelReason.Other:
                    return ReserveCancelCause.Other;
                default:
                    throw new ArgumentOutOfRangeException("reason");
            }
        }

        /// <summary>
        /// With DefaultOptions, the method comes from the removal type. No account means no
        /// write-off. Otherwise the Cafe flag is tried before User, and a type with neither flag
        /// falls to the selected user. Example: Cafe and User set together give a cafe deletion
        /// method. Explicit options map one to one, and CheckWriteoffOptions holds the rules that
        /// pair them with removal types.
        /// </summary>
        internal static IOrderDeletionMethod CreateDeletionMethod(string comment, WriteoffOptions writeoffOptions, IRemovalType removalType, IUser selectedUser, IUser defaultUser)
        {
            switch (writeoffOptions.WriteoffType)
            {
                case WriteoffOptions.Type.DefaultOptions:
                    if (removalType.Account == null)
                    {
                        return Services.Orders.CreateNowriteoffDeletionMethod(removalType, comment);
                    }
                    if (removalType.WriteoffType.HasFlag(WriteoffType.Cafe))
                    {
                        return Services.Orders.CreateCafeDeletionMethod(removalType, comment);
                    }
                    if (removalType.WriteoffType.HasFlag(WriteoffType.User))
                    {
                        return Services.Orders.CreateUserDeletionMethod(removalType, comment, Services.Config.Group.Current, defaultUser);
                    }
                    return Services.Orders.CreateUserDeletionMethod(removalType, comment, Services.Config.Group.Current, selectedUser);

                case WriteoffOptions.Type.Nowriteoff:
                    return Services.Orders.CreateNowriteoffDeletionMethod(removalType, comment);

                case WriteoffOptions.Type.Cafe:
                    return Services.Orders.CreateCafeDeletionMethod(removalType, comment);

                case WriteoffOptions.Type.DefaultUser:
                    return Services.Orders.CreateUserDeletionMethod(removalType, comment, Services.Config.Group.Current, defaultUser);

                case WriteoffOptions.Type.SelectedUser:
                    return Services.Orders.CreateUserDeletionMethod(removalType, comment, Services.Config.Group.Current, selectedUser);

                default:
                    throw new InvalidEnumArgumentException("writeoffOptions", (int)writeoffOptions.WriteoffType, typeof(WriteoffOptions.Type));
            }
        }

        private void CheckOrdersTypes()
        {
            if (Services.Config.CafeSetup.Instance.OrderTypeFillRequirements != OrderTypeFillRequirements.NotRequired ||
                Services.ServerEntities.GetAllNotDeleted<IOrderType>().All(orderType => orderType.OrderServiceType != OrderServiceTypes.DeliveryByCourier))
            {
                return;
            }

            // Delivery-order builders are skipped here, so only the other changed orders are
            // required to carry an order type.
            if (context.CachedEntities.ChangedOrders.Where(order => !(order is IDeliveryOrderBuilder)).Any(o => o.OrderType == null))
            {
                throw new ConstraintViolationException("Applied changes resulted in order without type. Each order must have not null type.");
            }
        }

        /// <summary>
        /// The first changed delivery order whose delivery has no CustomerId fails the session. The
        /// message reports that order's number and id and reads the missing value as a missing
        /// CreateDelivery call.
        /// </summary>
        private void CheckDeliveryOrdersLinkedWithDeliveries()
        {
            var wrongDeliveryOrder = context.CachedEntities.ChangedDeliveryOrders.FirstOrDefault(order => !order.Delivery.CustomerId.HasValue);
            if (wrongDeliveryOrder == null)
            {
                return;
            }
            throw new ConstraintViolationException(
                    "Delivery order №{0} ({1}) doesn't have corresponding delivery. Each call to CreateDeliveryOrder method must be followed by CreateDelivery call.",
                    wrongDeliveryOrder.Number, wrongDeliveryOrder.Id);
        }

        /// <summary>
        /// Delivery orders and orders that already have a type pass at once. Otherwise it throws
        /// only when the configured requirement is above the given level and some non-deleted order
        /// type serves courier delivery.
        /// </summary>
        public static void CheckOrderTypeFilledIfRequired(IBaseOrderBuilder order, OrderTypeFillRequirements requirements)
        {
            if (order is IDeliveryOrderBuilder || order.OrderType != null)
            {
                return;
            }

            if (Services.Config.CafeSetup.Instance.OrderTypeFillRequirements <= requirements ||
                Services.ServerEntities.GetAllNotDeleted<IOrderType>().All(orderType => orderType.OrderServiceType != OrderServiceTypes.DeliveryByCourier))
            {
                return;
            }

            throw new ConstraintViolationException("Order type cannot be null.");
        }

        /// <summary>
        /// The first changed order that is a document builder fails the whole session with that
        /// order's id.
        /// </summary>
        private void CheckDocuments()
        {
            var specialOrder = context.CachedEntities.ChangedOrders.OfType<IDocumentBuilder>().FirstOrDefault();
            if (specialOrder != null)
            {
                throw new EntityUsingException(specialOrder.Id, "This entity is special kind of orders which cannot be used via api.");
            }
        }

        /// <summary>
        /// Demands OPEN_MULTIPLE_ORDERS_ON_TABLE only when the session makes a table hold more than
        /// one table-service order. It also looks only at tables that some order gained in this
        /// session, so tables that already held several orders before raise no check.
        /// </summary>
        private void CheckMultipleOrdersOnTable()
        {
            // Orders bound to a reserve without a waiter are left out. CheckOrderAccessPermissions
            // treats these banquet orders separately.
            var newAndUpdatedOrdersOnTable = context.CachedEntities.ChangedOrders.Where(order => order.ReserveId == Guid.Empty || order.Waiter != null).ToList();
            if (newAndUpdatedOrdersOnTable.IsEmpty())
            {
                return;
            }

            // Stored open orders use the same filter, and delivery orders are also excluded.
            var existingOrdersOnTable = Services.Orders.GetAllNotDeletedOrders().Where(order => order.Status.NotIn(OrderStatus.CLOSED, OrderStatus.DELETED) && !(order is IDeliveryOrder)
                    && (order.ReserveId == Guid.Empty || order.Waiter != null)).ToList();

            // Counts only tables an order gained. For an order already stored, that is its current
            // tables minus its stored ones, and for a new order it is all its tables. If no order
            // gained a table, no permission is needed.
            var newOccupiedTables = newAndUpdatedOrdersOnTable.LeftOuterJoin(existingOrdersOnTable, o => o.Id, o => o.Id)
                    .SelectMany(pair => pair.Second.HasValue ? pair.First.Tables.Except(pair.Second.Value.Tables) : pair.First.Tables).ToHashSet();
            if (newOccupiedTables.IsEmpty())
            {
                return;
            }

            // Merges stored and changed orders by id, preferring the changed version, then counts
            // orders on each newly occupied table. Example: stored order A on table 5 and new
            // order B on table 5 give table 5 a count of 2, so the check runs. If A also moves to
            // table 7 in the same session, tables 5 and 7 hold one order each and nothing is
            // checked.
            var tablesWithOrders = newAndUpdatedOrdersOnTable.FullOuterJoin(existingOrdersOnTable, o => o.Id, o => o.Id)
                .Select(pair =>
                        {
                            if (!pair.First.HasValue)
                            {
                                return new { Id = pair.Second.Value.Id, Tables = pair.Second.Value.Tables };
                            }
                            return new { Id = pair.First.Value.Id, Tables = pair.First.Value.Tables };
                        })
                    .SelectMany(order => order.Tables.Select(table => Tuples.Pair(table, order.Id)))
                    .Where(pair => newOccupiedTables.Contains(pair.First)).GroupBy(pair => pair.First).Select(
                        group => group.Count())
                    .Where(ordersOnTable => ordersOnTable > 1);
            if (tablesWithOrders.Any())
            {
                CheckPermission(context.User, "Access denied. User must have {0} permission to open multiple orders on table", Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE);
            }
        }

        /// <summary>
        /// Plain and delivery orders both go through the guest rules.
        /// </summary>
        private void CheckOrdersHaveGuests()
        {
            (context.CachedEntities.ChangedOrders.Concat<IBaseOrderBuilder>(context.CachedEntities.ChangedDeliveryOrders)).ForEach(CheckOrderHasGuests);
        }

        /// <summary>
        /// Every order needs at least one guest, and the estimated count may not be below the
        /// number of guests added. Example: an estimate of 2 with three guests throws, and an
        /// estimate of 4 with two guests passes.
        /// </summary>
        private static void CheckOrderHasGuests(IBaseOrderBuilder order)
        {
            if (order.Guests.Count == 0)
            {
                throw new ConstraintViolationException("Applied changes resulted in order without guests. Each order must contain at least one guest.");
            }
            if (order.InitialGuestsAmount < order.Guests.Count)
            {
                throw new ConstraintViolationException("Estimated guests count {0} is less than added guests count {1}.", order.InitialGuestsAmount, order.Guests.Count);
            }
        }

        private void CheckDeliveriesStatusAndTimeConstraints()
        {
            context.CachedEntities.ChangedDeliveryOrders.ForEach(CheckDeliveryStatusAndTimeConstraints);
        }

        /// <summary>
        /// Ties each status to its timestamps. There is a confirm time exactly when the status is
        /// not Unconfirmed, and an actual time exactly when the status is Delivered. Example:
        /// Delivered without an ActualTime fails, and Unconfirmed with a ConfirmTime fails.
        /// </summary>
        private static void CheckDeliveryStatusAndTimeConstraints(IDeliveryOrderBuilder deliveryOrder)
        {
            if (deliveryOrder == null)
            {
                throw new ArgumentNullException("deliveryOrder");
            }

            if (deliveryOrder.Delivery.Status != DeliveryStatus.Unconfirmed)
            {
                if (!deliveryOrder.Delivery.ConfirmTime.HasValue)
                {
                    throw new ConstraintViolationException("Confirm time should be specified for confirmed delivery {0}.", deliveryOrder.Id);
                }
            }

            if (deliveryOrder.Delivery.Status == DeliveryStatus.Unconfirmed)
            {
                if (deliveryOrder.Delivery.ConfirmTime.HasValue)
                {
                    throw new ConstraintViolationException("Confirm time should not be specified for unconfirmed delivery {0}.", deliveryOrder.Id);
                }
            }

            if (deliveryOrder.Delivery.Status == DeliveryStatus.Delivered)
            {
                if (!deliveryOrder.Delivery.ActualTime.HasValue)
                {
                    throw new ConstraintViolationException("Actual deliver time should be specified for delivered delivery {0}.", deliveryOrder.Id);
                }
            }

            if (deliveryOrder.Delivery.Status != DeliveryStatus.Delivered)
            {
                if (deliveryOrder.Delivery.ActualTime.HasValue)
                {
                    throw new ConstraintViolationException("Actual deliver time should not be specified for not delivered delivery {0}.", deliveryOrder.Id);
                }
            }
        }

        /// <summary>
        /// Plain and delivery orders both get the mandatory and duplicate modifier checks, and the
        /// first failure throws.
        /// </summary>
        private void CheckModifiers()
        {
            var commonOrders = context.CachedEntities.ChangedOrders.Concat<IBaseOrderBuilder>(context.CachedEntities.ChangedDeliveryOrders);
            foreach (var order in commonOrders)
            {
                CheckMandatoryModifiers(order);
                CheckDuplicatedModifiers(order);
            }
        }

        /// <summary>
        /// Applies the simple-modifier rules and then the group-modifier rules to each item of the
        /// order.
        /// </summary>
        private static void CheckMandatoryModifiers(IBaseOrderBuilder order)
        {
            foreach (var orderItem in order.Items)
            {
                CheckMandatorySimpleModifiers(orderItem);
                CheckMandatoryGroupModifiers(orderItem);
            }
        }

        private static void CheckMandatorySimpleModifiers(IRootOrderItemBuilder item)
        {
            // Only product items carry modifiers, so any other kind of item passes.
            var productItem = item as IProductOrderItemBuilder;
            if (productItem == null)
            {
                return;
            }

            // Simple modifiers are the entries with no parent group. Grouped entries are handled
            // by CheckMandatoryGroupModifiers.
            var simpleModifiers = productItem.ChoiceBindingEntries.Where(modifier => modifier.ParentGroupModifer == null).ToList();

            // Every fixed simple modifier with a positive minimum must be present, matched by
            // dish, before the amounts are checked.
            var missingModifier = productItem.FixedSimpleModifiers.Where(x => x.MinimumAmount > 0)
                .FirstOrDefault(fixedSimpleModifier => !simpleModifiers.Select(x => x.Dish).Contains(fixedSimpleModifier.Product));
            if (missingModifier != null)
            {
                throw new ConstraintViolationException("Mandatory simple modifier “{0}” ({1}) with minimum amount {2} is missing.",
                    missingModifier.Product.Name, missingModifier.Product.Id, missingModifier.MinimumAmount);
            }

            foreach (var modifier in simpleModifiers)
            {
                var simpleModifierBinding = modifier.SimpleChoiceBinding;
                // When the amount depends on the parent, the stored amount covers all units and is
                // divided back to a per-unit value. Example: a modifier amount of 4 on a product
                // amount of 2 checks 2 against the binding's range, while an independent amount of
                // 4 is checked as 4.
                var amount = simpleModifierBinding.AmountIndependentOfParentAmount
                        ? modifier.Amount
                        : modifier.Amount / productItem.Amount;
                if (amount < simpleModifierBinding.MinimumAmount || amount > simpleModifierBinding.MaximumAmount)
                {
                    throw new ConstraintViolationException(
                            "Order item modifier “{0}” ({1}) has invalid amount: min = {2}, max = {3}, actual = {4}.",
                        modifier.Dish.Name, modifier.Id, simpleModifierBinding.MinimumAmount, simpleModifierBinding.MaximumAmount, amount);
                }
            }
        }

        /// <summary>
        /// For each fixed group modifier, the per-unit amounts of its children are summed, and the
        /// sum must fall in the group's range. Every child binding with a positive minimum must be
        /// present, and each child must fit its own binding's range. Example: children at 1 and 2
        /// per unit under a group maximum of 2 sum to 3 and throw.
        /// </summary>
        private static void CheckMandatoryGroupModifiers(IRootOrderItemBuilder item)
        {
            var productItem = item as IProductOrderItemBuilder;
            if (productItem == null)
            {
                return;
            }

            foreach (var fixedGroupModifier in productItem.FixedGroupModifiers)
            {
                var childModifiers = productItem.ChoiceBindingEntries
                    .Where(modifier => modifier.ParentGroupModifer == fixedGroupModifier.ProductGroup)
                    .Select(modifier => new { Modifier = modifier, Amount = modifier.IsAmountIndependentOfParentAmount() ? modifier.Amount : modifier.Amount / productItem.Amount }).ToList();

                var groupModifierSum = childModifiers.Sum(childModifier => childModifier.Amount);
                if (groupModifierSum < fixedGroupModifier.MinimumAmount || groupModifierSum > fixedGroupModifier.MaximumAmount)
                {
                    throw new ConstraintViolationException(
                            "Order item modifier “{0}” ({1}) has invalid group amount: min = {2}, max = {3}, actual = {4}.",
                        fixedGroupModifier.ProductGroup.Name, fixedGroupModifier.ProductGroup.Id, fixedGroupModifier.MinimumAmount, fixedGroupModifier.MaximumAmount, groupModifierSum);
                }

                var missingModifierInGroupModifier = fixedGroupModifier.ChildBindings.Where(childBinding => childBinding.MinimumAmount > 0)
                    .FirstOrDefault(childBinding => !childModifiers.Select(x => x.Modifier.Dish).Contains(childBinding.Product));
                if (missingModifierInGroupModifier != null)
                {
                    throw new ConstraintViolationException("Mandatory child modifier “{0}” ({1}) with minimum amount {2} is missing.",
                        missingModifierInGroupModifier.Product.Name, missingModifierInGroupModifier.Product.Id, missingModifierInGroupModifier.MinimumAmount);
                }

                var modifierWithWrongAmount = childModifiers.FirstOrDefault(x => x.Amount < x.Modifier.ChildChoiceBinding.MinimumAmount || x.Amount > x.Modifier.ChildChoiceBinding.MaximumAmount);
                if (modifierWithWrongAmount != null)
                {
                    throw new ConstraintViolationException("Order item modifier “{0}” ({1}) has invalid amount: min = {2}, max = {3}, actual = {4}.",
                            modifierWithWrongAmount.Modifier.Dish.Name, modifierWithWrongAmount.Modifier.Id, modifierWithWrongAmount.Modifier.ChildChoiceBinding.MinimumAmount, modifierWithWrongAmount.Modifier.ChildChoiceBinding.MaximumAmount, modifierWithWrongAmount.Amount);
                }
            }
        }

        /// <summary>
        /// Groups entries by parent group, with null standing for simple modifiers, and looks for a
        /// dish that appears twice within a group. The message then lists the ids of every entry
        /// with that group and dish. The same dish in two different groups passes.
        /// </summary>
        private static void CheckDuplicatedModifiers(IBaseOrderBuilder order)
        {
            foreach (var productItem in order.Items.OfType<IProductOrderItemBuilder>())
            {
                foreach (var modifiersGroup in productItem.ChoiceBindingEntries.GroupBy(m => m.ParentGroupModifer, m => m.Dish))
                {
                    var duplicatedProduct = modifiersGroup.FirstDuplicateOrDefault();
                    if (duplicatedProduct != null)
                    {
                        var duplicatedModifierIds = productItem.ChoiceBindingEntries.Where(modifier => modifier.ParentGroupModifer == modifiersGroup.Key && modifier.Dish == duplicatedProduct)
                            .Select(modifier => modifier.Id.ToString()).Join(", ");
                        if (modifiersGroup.Key != null)
                        {
                            throw new ConstraintViolationException(
                                    "Order item “{0}” ({1}) has duplicated “{2}” ({3}) group child modifiers “{4}” ({5}): {6}.",
                                productItem.Dish.Name, productItem.Id, modifiersGroup.Key.Name, modifiersGroup.Key.Id, duplicatedProduct.Name, duplicatedProduct.Id, duplicatedModifierIds);
                        }
                        else
                        {
                            throw new ConstraintViolationException(
                                    "Order item “{0}” ({1}) has duplicated simple modifiers “{2}” ({3}): {4}.",
                                productItem.Dish.Name, productItem.Id, duplicatedProduct.Name, duplicatedProduct.Id, duplicatedModifierIds);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds order–reserve pairs from both sides: changed orders bound to a reserve, and
        /// changed reserves bound to an order. The other side is resolved through the cache.
        /// Anonymous-type equality compares the Order and Reserve values, so a pair reached from
        /// both sides is checked once when both lookups yield the same instances.
        /// </summary>
        private void CheckReserveWithOrdersConstraints()
        {
            var orderChanges = context.CachedEntities.ChangedOrders
                .Where(order => order.ReserveId != Guid.Empty).Select(order => new { Order = order, Reserve = GetReserve(context.CachedEntities, order.ReserveId) });
            var reserveChanges = context.CachedEntities.ChangedReserves
                .Where(reserve => reserve.OrderId != Guid.Empty).Select(reserve => new { Order = GetOrder(context.CachedEntities, reserve.OrderId), Reserve = reserve });
            foreach (var changedOrderReserve in orderChanges.Union(reserveChanges))
            {
                CheckReserveGuestsCorrespondsToOrderGuests(changedOrderReserve.Reserve, changedOrderReserve.Order);
                CheckReserveTableCorrespondsToOrderTable(changedOrderReserve.Reserve, changedOrderReserve.Order);
            }
        }

        /// <summary>
        /// The reserve's guest count must equal the order's estimated count exactly, not just be
        /// greater or equal.
        /// </summary>
        private static void CheckReserveGuestsCorrespondsToOrderGuests(IReserve reserve, IBaseOrderBuilder order)
        {
            if (reserve == null)
            {
                throw new ArgumentNullException("reserve");
            }

            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            if (reserve.GuestsCount != order.InitialGuestsAmount)
            {
                throw new ConstraintViolationException("Reserve {0} ({1}) has {2} guests, but corresponding order {3} ({4}) has {5} guests. " +
                                                       "Use ChangeEstimatedOrderGuestsCount and ChangeReserveGuestsCount methods make them equal.",
                    reserve.Number, reserve.Id, reserve.GuestsCount, order.Number, order.Id, order.InitialGuestsAmount);
            }
        }

        /// <summary>
        /// Throws when ReservedTables != Tables. The message lists the numbers and ids of the
        /// tables on both sides.
        /// </summary>
        private static void CheckReserveTableCorrespondsToOrderTable(IReserve reserve, IBaseOrderBuilder order)
        {
            if (reserve == null)
            {
                throw new ArgumentNullException("reserve");
            }

            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            if (reserve.ReservedTables != order.Tables)
            {
                throw new ConstraintViolationException("Reserve {0} ({1}) is placed on tables {2} ({3}), but corresponding order {4} ({5}) is placed on tables {6} ({7}).",
                    reserve.Number, reserve.Id, string.Join(",", reserve.ReservedTables.Select(t => t.Num)), string.Join(",", reserve.ReservedTables.Select(t => t.Id)),
                    order.Number, order.Id, string.Join(",", order.Tables.Select(t => t.Num)), string.Join(",", order.Tables.Select(t => t.Id)));
            }
        }

        /// <summary>
        /// The checks run in a fixed order: deleted, disabled (hidden types pass when allowHidden
        /// is true), not allowed for orders, and then incompatible with this order's kind. The
        /// delivery-order flag comes from the builder type.
        /// </summary>
        internal static void CheckPaymentTypeIsValidForOrder(IPaymentType paymentType, IBaseOrderBuilder order, bool allowHidden = false)
        {
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (paymentType.Deleted)
            {
                throw new EntityUsingException(paymentType.Id, "Payment type {0} ({1}) is deleted.", paymentType.Name, paymentType.Id);
            }
            if (!Services.Payment.IsEnabled(paymentType, allowHidden))
            {
                throw new EntityUsingException(paymentType.Id, "Using payment type {0} ({1}) is disabled.", paymentType.Name, paymentType.Id);
            }
            if (!Services.Payment.IsPaymentTypeValidForOrders(paymentType))
            {
                throw new EntityUsingException(paymentType.Id, "Using payment type {0} ({1}) is disabled for orders.", paymentType.Name, paymentType.Id);
            }
            if (!Services.Payment.IsPaymentTypeCompatibleWithOrder(paymentType, order is IDeliveryOrderBuilder))
            {
                throw new ConstraintViolationException("Order ({0}) not compatible with payment type {1} ({2}) ", order.Id, paymentType.Name, paymentType.Id);
            }
        }

        /// <summary>
        /// Only Unconfirmed and New deliveries accept the change. The property name for the message
        /// is taken from the expression.
        /// </summary>
        internal static void CheckDeliveryIsNewOrUnconfirmedForChangingProperty<T>(IDelivery delivery, Expression<Func<Data.Brd.Delivery, T>> propertyName)
        {
            if (delivery.Status.NotIn(DeliveryStatus.Unconfirmed, DeliveryStatus.New))
            {
                throw new EntityUsingException(delivery.Id, "Can change property {0} only if delivery is in Unconfirmed or New status", ExpressionHelper.GetPropertyName(propertyName));
            }
        }

        /// <summary>
        /// Generalises the check above to any set of statuses. The message joins the allowed
        /// statuses with commas.
        /// </summary>
        internal static void CheckDeliveryInSelectedStatuses<T>(IDelivery delivery, Expression<Func<Data.Brd.Delivery, T>> propertyName, params DeliveryStatus[] statuses)
        {
            if (delivery == null)
            {
                throw new ArgumentNullException("delivery");
            }

            if (statuses == null)
            {
                throw new ArgumentNullException("statuses");
            }

            if (delivery.Status.NotIn(statuses))
            {
                throw new EntityUsingException(delivery.Id,
                    "Can change property " + ExpressionHelper.GetPropertyName(propertyName) + " only if delivery is in " + string.Join(",", statuses));
            }
        }

        /// <summary>
        /// A stub that carries a version must match the stored SyncRevision, or else
        /// EntityModifiedException reports the current revision. A stub without a version skips the
        /// check and never loads the entity.
        /// </summary>
        internal static void CheckExistingEntityStub<TFrontEntity>(ExistingEntityStub entityStub) where TFrontEntity : class, ISynchronizedFrontEntity
        {
            if (entityStub.Version.HasValue)
            {
                var frontEntity = Services.FrontEntities.Get<TFrontEntity>(entityStub.Id);
                if (frontEntity.SyncRevision != entityStub.Version.Value)
                {
                    throw new EntityModifiedException(entityStub, frontEntity.SyncRevision);
                }
            }
        }

        /// <summary>
        /// A new stub must come from this session and from an earlier action. Example: a stub
        /// created by action 2 is rejected in actions 0 to 2 as used before creation and accepted
        /// from action 3 on.
        /// </summary>
        internal static void CheckNewEntityStub(NewEntityStub entityStub, int sessionNumber, int actionNumber)
        {
            if (entityStub.SessionNumber != sessionNumber)
            {
                throw new EntityStubUsingException("Entity " + entityStub.GetType().FullName + " was created in another edit session.");
            }
            if (entityStub.ActionNumber >= actionNumber)
            {
                throw new EntityStubUsingException("Entity " + entityStub.GetType().FullName + " was used before creation.");
            }
        }

        /// <summary>
        /// A client name must be non-blank and at most 60 characters.
        /// </summary>
        internal static void PrecheckClientName(String name)
        {
            PrecheckStringPropertyConstraints(name, "name", true, 60);
        }

        /// <summary>
        /// A phone must be non-blank and at most 40 characters.
        /// </summary>
        internal static void PrecheckPhone(String phone)
        {
            PrecheckStringPropertyConstraints(phone, "phone", true, 40);
        }

        /// <summary>
        /// The card number is limited to 60 characters and must match CardUtils.AnySymbolsRegex. A
        /// card may carry a discount type or a price category but not both, and a given discount
        /// type must be a card discount type on the server.
        /// </summary>
        internal static void PrecheckDiscountCard(string cardNumber, IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IPriceCategory priceCategory, IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountType discountType)
        {
            PrecheckStringPropertyConstraints(cardNumber, "cardNumber", false, 60);
            if(!Brarovo.Framework.Common.CardUtils.AnySymbolsRegex.IsMatch(cardNumber))
            {
                throw new InvalidOperationException("The card's number has invalid format.");
            }
            if(priceCategory != null && discountType != null)
            {
                throw new InvalidOperationException("Client discount card can have either a discount type or price category.");
            }
            if(discountType != null && !(Services.ServerEntities.Get<IBaseDiscountType>(discountType.Id) is ICardDiscountType))
            {
                throw new InvalidOperationException("The card has invalid discount type.");
            }
        }

        /// <summary>
        /// The list must be non-empty, with no null items and no null values, and exactly one phone
        /// marked main. Each value must also be non-blank and at most 40 characters. Example: two
        /// phones both marked main fail the at-most-one rule, and two with none marked fail the
        /// main-phone rule.
        /// </summary>
        internal static void PrecheckClientPhones(List<PhoneDto> phones)
        {
            CheckCollectionDoesNotContainNullItems(phones, "phones");
            if (phones.Count == 0)
            {
                throw new ArgumentOutOfRangeException("phones", "phones collection should contain at least one item");
            }
            if (phones.Any(phone => phone.PhoneValue == null))
            {
                throw new ArgumentException("collection contains item which PhoneValue property is null.", "phones");
            }
            if (phones.Any() && phones.All(phone => !phone.IsMain))
            {
                throw new ArgumentException("phones does not contain a main phone");
            }
            if (phones.Where(p => p.IsMain).AtLeast(2))
            {
                throw new ArgumentOutOfRangeException("phones",
                                                      "phones collection can contain at most one main phone (Property IsMain = true)");
            }
            phones.ForEach(phone =>
            {
                PrecheckStringPropertyConstraints(phone.PhoneValue, "phone.PhoneValue", true, 40);
            });
        }

        internal static void CheckCollectionDoesNotContainNullItems<T>(IEnumerable<T> collection, string collectionName) where T : class
        {
            if (collection.Contains(null))
            {
                throw new ArgumentOutOfRangeException(collectionName + " collection cannot contain null values");
            }
        }

        /// <summary>
        /// A null index passes. Otherwise it must lie in 0 to addressesCount − 1. Example: with
        /// three addresses, 2 passes and 3 throws.
        /// </summary>
        internal static void CheckMainAddressIndexIsInAddressesRange(int? mainAddressIndex, int addressesCount)
        {
            if (mainAddressIndex.HasValue
                && (mainAddressIndex.Value < 0 || mainAddressIndex.Value >= addressesCount))
            {
                throw new ArgumentOutOfRangeException("mainAddressIndex", mainAddressIndex, "Main address index doesn't correspond to addresses count ("
                                                                                            + addressesCount + ").");
            }
        }

        /// <summary>
        /// The street id must be set and the house must be non-blank. The other parts are optional,
        /// each limited to 10 characters, while ExternalCartographyId may have 100 and
        /// AdditionalInfo 500.
        /// </summary>
        internal static void PrecheckAddress(AddressDto address)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            if (address.StreetId == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException("address", "address.StreetId cannot be Guid.Empty.");
            }
            PrecheckStringPropertyConstraints(address.House, "address.House", true, 10);
            PrecheckStringPropertyConstraints(address.Building, "address.Building", false, 10);
            PrecheckStringPropertyConstraints(address.Flat, "address.Flat", false, 10);
            PrecheckStringPropertyConstraints(address.Entrance, "address.Entrance", false, 10);
            PrecheckStringPropertyConstraints(address.Floor, "address.Floor", false, 10);
            PrecheckStringPropertyConstraints(address.Doorphone, "address.Doorphone", false, 10);
            PrecheckStringPropertyConstraints(address.ExternalCartographyId, "address.ExternalCartographyId", false, 100);
            PrecheckStringPropertyConstraints(address.AdditionalInfo, "address.AdditionalInfo", false, 500);
        }

        /// <summary>
        /// With checkForNullEmptyAndWhitespaces false, null passes and only length is checked.
        /// Example: a house value of 11 characters against a limit of 10 throws, and an empty
        /// building passes.
        /// </summary>
        internal static void PrecheckStringPropertyConstraints(string parameterValue, string parameterName, bool checkForNullEmptyAndWhitespaces, int maxLength)
        {
            if (checkForNullEmptyAndWhitespaces && parameterValue.IsNullOrWhiteSpace())
            {
                throw new ArgumentOutOfRangeException(parameterName + " cannot be null or empty or whitespace");
            }

            if (parameterValue != null && parameterValue.Length > maxLength)
            {
                throw new ArgumentOutOfRangeException(string.Format("{0} length is {1}, but it cannot be greater than {2}", parameterName, parameterValue.Length, maxLength));
            }
        }

        /// <summary>
        /// A null DTO throws before any field is read.
        /// </summary>
        internal static Address ConvertAddress(AddressDto address)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            // No region id or an empty one maps to no region; the address is not the client's main one, as V5's conversion gives it.
            var region = address.RegionId.GetValueOrDefault() == Guid.Empty ? null : Services.ServerEntities.Get<IRegion>(address.RegionId.Value);
            return new Address(address.House, address.Building, address.Flat, address.Entrance, address.Floor, address.Doorphone, null, address.ExternalCartographyId, address.AdditionalInfo, address.StreetId, region, false);
        }

        /// <summary>
        /// The amount must lie between 0.001 and 999.999 and have at most three decimal places.
        /// Example: 1.2341 rounds to 1.234, leaving a difference of 0.0001, so it throws. 1.234
        /// rounds to itself and passes.
        /// </summary>
        internal static void CheckProductAmount(decimal amount)
        {
            if (amount < 0.001m)
            {
                throw new ConstraintViolationException("Product amount {0} is too small, it cannot be less than {1}.", amount, 0.001m);
            }

            if (amount > 999.999m)
            {
                throw new ConstraintViolationException("Product amount {0} is too large, it cannot be greater than {1}.", amount, 999.999m);
            }

            if (amount - Math.Round(amount, 3) != decimal.Zero)
            {
                throw new ConstraintViolationException("Product amount {0} has more than 3 decimal places.", amount);
            }
        }

        /// <summary>
        /// Enum.IsDefined rejects integer values cast to the enum that have no named member.
        /// </summary>
        internal static void CheckProductCourse(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.OrderItemCourse course)
        {
            if (!Enum.IsDefined(typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.OrderItemCourse), course))
            {
                throw new ArgumentOutOfRangeException("course", course, "Order item course must be one of the OrderItemCourse enum values");
            }
        }

        /// <summary>
        /// Delivery and fast-food orders accept only AsAppearInMenu. Table-service orders accept
        /// any course.
        /// </summary>
        internal static void CheckProductCourseAndOrderTypeCompatibility(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.OrderItemCourse course, string productName, IBaseOrder order)
        {
            if (order is IDeliveryOrder && course != IxteMexApiV4::IxteMex.Api.V4.Data.Orders.OrderItemCourse.AsAppearInMenu)
            {
                throw new ConstraintViolationException(
                    $"Cannot use course {course} for product {productName} in order №{order.Number} ({order.Id}) of type {nameof(IxteMex.Api.V4.Data.Orders.DeliveryOrder)}. " +
                    "Delivery orders don't support cooking courses since all order items should be delivered together.");
            }

            if (order is IFastFoodOrder && course != OrderItemCourse.AsAppearInMenu)
            {
                throw new ConstraintViolationException(
                    $"Cannot use course {course} for product {productName} in order №{order.Number} ({order.Id}) in FastFood service mode. " +
                    "FastFood orders don't support cooking courses since cooking of all order items should start immediately.");
            }
        }

        /// <summary>
        /// A null comment passes. The limit of 255 counts characters.
        /// </summary>
        internal static void PreCheckDeletionComment(string comment)
        {
            if (comment != null && comment.Length > 255)
            {
                throw new ConstraintViolationException("Length of order item deletion comment („{0}“) is greater than max comment length ({1}).",
                    comment, 255);
            }
        }

        /// <summary>
        /// First checks that the removal type is usable: it must be allowed in front, it must have
        /// a comment when one is required, and its account and write-off types must agree. Then it
        /// checks the chosen option against the type.
        /// </summary>
        internal static void CheckWriteoffOptions(string comment, WriteoffOptions writeoffOptions, IRemovalType removalType, IUser user)
        {
            if (!removalType.IsAvailableForManualInFront)
            {
                throw new ConstraintViolationException("Removal type “{0}” ({1}) isn't allowed for usage.", removalType.Name, removalType.Id);
            }

            if (removalType.ReasonRequired && comment.IsNullOrWhiteSpace())
            {
                throw new ConstraintViolationException("Removal type “{0}” ({1}) hasn't a required comment.", removalType.Name, removalType.Id);
            }

            if (removalType.Account == null && removalType.WriteoffType != WriteoffType.None)
            {
                throw new EntityUsingException(removalType.Id, "Removal type “" + removalType.Name + "” fields are inconsistent: account is null, but some write-off types are available.");
            }

            if (removalType.Account != null && removalType.WriteoffType == WriteoffType.None)
            {
                throw new EntityUsingException(removalType.Id, "Removal type “" + removalType.Name + "” fields are inconsistent: account is not null, but there is no available write-off type.");
            }

            switch (writeoffOptions.WriteoffType)
            {
                case WriteoffOptions.Type.DefaultOptions:
                    // With DefaultOptions, only a removal type whose write-off type is exactly
                    // Waiter needs a user with an open personal session. This matches
                    // CreateDeletionMethod, whose default branch falls to the selected user when
                    // neither Cafe nor User is set.
                    if (removalType.WriteoffType == WriteoffType.Waiter)
                    {
                        if (user == null)
                        {
                            throw new ConstraintViolationException("Removal type “{0}” has only available write-off type “{1}”, which has no required user.", removalType.Name, WriteoffType.Waiter);
                        }

                        if (!ServiceFactory.Instance.Users.HasPersonalSession(user))
                        {
                            throw new ConstraintViolationException("Selected user “{0}” doesn't have open personal session.", user.Name);
                        }
                    }

                    break;
                case WriteoffOptions.Type.Nowriteoff:
                    // Nowriteoff is allowed only when the removal type has no write-off type at
                    // all.
                    if (removalType.WriteoffType != WriteoffType.None)
                    {
                        throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.",
                            removalType.Name, writeoffOptions.WriteoffType);
                    }

                    break;
                case WriteoffOptions.Type.Cafe:
                    if (!removalType.WriteoffType.HasFlag(WriteoffType.Cafe))
                    {
                        throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.",
                            removalType.Name, writeoffOptions.WriteoffType);
                    }

                    break;
                case WriteoffOptions.Type.DefaultUser:
                    if (!removalType.WriteoffType.HasFlag(WriteoffType.User))
                    {
                        throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.",
                            removalType.Name, writeoffOptions.WriteoffType);
                    }

                    break;
                // SelectedUser is paired with the Waiter flag, while DefaultUser is paired with
                // User.
                case WriteoffOptions.Type.SelectedUser:
                    if (!removalType.WriteoffType.HasFlag(WriteoffType.Waiter))
                    {
                        throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.",
                            removalType.Name, writeoffOptions.WriteoffType);
                    }

                    // SelectedUser always needs a user, and the user to have an open personal session.
                    if (user == null)
                    {
                        throw new ConstraintViolationException("Removal type “{0}” write-off type “{1}” requires a user.",
                            removalType.Name, writeoffOptions.WriteoffType);
                    }

                    if (!ServiceFactory.Instance.Users.HasPersonalSession(user))
                    {
                        throw new ConstraintViolationException("Selected user “{0}” doesn't have open personal session.", user.Name);
                    }

                    break;
                default:
                    throw new InvalidEnumArgumentException("writeoffOptions", (int)writeoffOptions.WriteoffType, typeof(WriteoffOptions.Type));
            }
        }

        /// <summary>
        /// Only NEW orders pass. The message shows both statuses in their API form.
        /// </summary>
        public static void CheckOrderStatusIsNew(OrderStatus orderStatus)
        {
            if (orderStatus != OrderStatus.NEW)
            {
                throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status. Items can be changed only in order with status “{1}”.",
                        orderStatus.ToApiOrderStatus(), OrderStatus.NEW.ToApiOrderStatus());
            }
        }

        public static void CheckReserveStatusIsNew(ReserveStatus reserveStatus)
        {
            CheckReserveStatusIs(reserveStatus, ReserveStatus.New);
        }

        /// <summary>
        /// Passes when the status is one of validStatuses. An empty list makes every status fail.
        /// </summary>
        public static void CheckReserveStatusIs(ReserveStatus reserveStatus, params ReserveStatus[] validStatuses)
        {
            if (reserveStatus.NotIn(validStatuses))
            {
                throw new ConstraintViolationException("Cannot apply changes to reserve with “{0}” status.", reserveStatus);
            }
        }

        /// <summary>
        /// Only table-service orders can become banquets. They must not already be bound to a
        /// reserve, must be NEW, and must have no printed item.
        /// </summary>
        internal static void CheckOrderIsValidForBanquet(IBaseOrderBuilder order)
        {
            if (!(order is ITableServiceOrderBuilder))
            {
                throw new ArgumentException($"Order of type “{order.GetType()}” cannot be used for banquet.");
            }

            if (order.ReserveId != Guid.Empty)
            {
                throw new ArgumentException($"Order {order.Number} ({order.Id}) is already bound to reserve ({order.ReserveId}). Order cannot be bound to multiple reserves.");
            }

            CheckOrderStatusIsNew(order.Status);

            if (order.Items.Any(item => item.PrintTime.HasValue))
            {
                throw new ConstraintViolationException(
                    $"Order {order.Number} ({order.Id}) has printed items. Creating banquet from existing order with printed items is disallowed.");
            }
        }

        /// <summary>
        /// NEW and BILL count as open. Any other status throws.
        /// </summary>
        public static void CheckOrderStatusIsOpen(OrderStatus orderStatus)
        {
            if (orderStatus.NotIn(OrderStatus.NEW, OrderStatus.BILL))
            {
                throw new ConstraintViolationException("Cannot apply changes to order with “{0}” status. " + 
                        "Items can be changed only in order with status “{1}” or “{2}”.",
                        orderStatus.ToApiOrderStatus(), OrderStatus.NEW.ToApiOrderStatus(), OrderStatus.BILL.ToApiOrderStatus());
            }
        }

        /// <summary>
        /// A zero sum passes. Only negative sums throw.
        /// </summary>
        public static void CheckPaymentSum(decimal paymentSum)
        {
            if (paymentSum < 0)
            {
                throw new ConstraintViolationException("Cannot add payment item with negative payment sum {0}.", paymentSum);
            }
        }

        /// <summary>
        /// The checks apply in order of precedence. Delivery orders need delivery editing. Banquet
        /// orders (bound to a reserve, no waiter) need reserve editing. Another waiter's order, in
        /// a section that doesn't let waiters open others' orders, needs access to others' tables.
        /// Otherwise either of two order permissions is enough.
        /// </summary>
        public static void CheckOrderAccessPermissions(IBaseOrder order, IUser user)
        {
            if (order is IDeliveryOrderBuilder)
            {
                CheckPermission(user, "Access denied. User must have {0} permission to edit delivery orders.", Permission.CAN_EDIT_DELIVERY);
                return;
            }

            if (order.ReserveId != Guid.Empty && order.Waiter == null)
            {
                CheckPermission(user, "Access denied. User must have {0} permission to edit banquet orders.", Permission.CAN_EDIT_RESERVES);
                return;
            }

            if (order.Waiter != user && !order.RestaurantSection.WaiterCanOpenOthersOrders)
            {
                CheckPermission(user, "Access denied. User must have {0} permission to edit orders of other users.",
                    Permission.CAN_ACCESS_OTHERS_TABLES);
                return;
            }

            CheckPermission(user, PermissionsCheckMode.Any,
                "Access denied. User must have {0} or {1} permission to edit orders.", Permission.CAN_HAVE_ORDERS, Permission.CAN_ACCESS_OTHERS_TABLES);
        }

        internal static void CheckReserveEditPermission(IUser user)
        {
            CheckPermission(user, "Access denied. User must have {0} permission to edit reserves and banquets.", Permission.CAN_EDIT_RESERVES);
        }

        /// <summary>
        /// Single-permission form: checks in All mode, and the permission's LocalName fills {0} of
        /// the message.
        /// </summary>
        internal static void CheckPermission(IUser user, string messageFormat, Permission permission)
        {
            CheckPermission(user, PermissionsCheckMode.All, messageFormat, permission);
        }

        /// <summary>
        /// The permissions' LocalName values become the format arguments, in the same order as the
        /// placeholders.
        /// </summary>
        private static void CheckPermission(IUser user, PermissionsCheckMode checkMode, string messageFormat, params Permission[] permissions)
        {
            if (!user.Allowed(checkMode, permissions))
            {
                var formatArgs = permissions.Select(p => p.LocalName).ToArray();
                throw new PermissionDeniedException(string.Format(messageFormat, formatArgs));
            }
        }

        /// <summary>
        /// Joins the type names of the actions for the message built by the string overload.
        /// </summary>
        private static void CheckPermission(IUser user, Permission permission, IEnumerable<IEditActionBase> actions)
        {
            CheckPermission(user, permission, string.Join(", ", actions.Select(a => a.GetType().Name).ToArray()));
        }

        /// <summary>
        /// Checks one permission and names the actions that needed it in the exception message.
        /// </summary>
        internal static void CheckPermission(IUser user, Permission permission, string actions)
        {
            if (!user.Allowed(permission))
            {
                throw new PermissionDeniedException("Actions " + actions + " require permission " + permission.LocalName + ".");
            }
        }

        /// <summary>
        /// A modifier amount must be between 1 and 99 inclusive.
        /// </summary>
        internal static void PreCheckModifierAmount(int amount)
        {
            if (amount <= 0)
            {
                throw new ArgumentOutOfRangeException("amount", amount, "Modifier amount must be greater than zero.");
            }
            if (amount > 99)
            {
                throw new ArgumentOutOfRangeException("amount", amount, string.Format("Modifier amount cannot be greater than {0}.", 99));
            }
        }

        /// <summary>
        /// Independent modifiers pass. For dependent ones, the amount times the product amount may
        /// not exceed 98999.901. That is 99 × 999.999, the largest modifier amount times the
        /// largest product amount. Example: 3 × 2.5 = 7.5 passes.
        /// </summary>
        internal static void CheckModifierAmount(IProductOrderItemBuilder product, IChoiceBindingEntryBuilder modifier, int amount)
        {
            if (modifier.IsAmountIndependentOfParentAmount())
            {
                return;
            }

            decimal totalModifierAmount = amount * product.Amount;
            if (totalModifierAmount > 98999.901m)
            {
                throw new ArgumentOutOfRangeException("amount", amount, string.Format("Total modifier amount cannot be greater than {0}. ", 98999.901m)
                    + string.Format("Amount of “{0}” ({1}) modifier depends on its parent amount, ", modifier.Dish.Name, modifier.Id)
                    + string.Format("so total amount is (modifier amount × product amount) = ({0} × {1}) = {2}.", amount, product.Amount, totalModifierAmount));
            }
        }

        /// <summary>
        /// The value must fit SQL Server's datetime range, as SqlDateTime.MinValue and MaxValue
        /// give it. The message shows the rejected value in round-trip format.
        /// </summary>
        internal static void CheckDateTimeIsSqlCompatible(DateTime dateTime, string argumentName)
        {
            if (dateTime < SqlDateTime.MinValue.Value)
            {
                throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O", CultureInfo.InvariantCulture),
                    string.Format("Date must be convertible to sql datetime and therefore cannot be less than SqlDateTime.MinValue ({0:O})", SqlDateTime.MinValue.Value));
            }
            if (dateTime > SqlDateTime.MaxValue.Value)
            {
                throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O", CultureInfo.InvariantCulture),
                    string.Format("Date must be convertible to sql datetime and therefore cannot be greater than SqlDateTime.MaxValue ({0:O})", SqlDateTime.MaxValue.Value));
            }
        }

        /// <summary>
        /// Flyer discount types are refused for any order.
        /// </summary>
        internal static void CheckDiscountIsNotFlyer(IBaseDiscountType discountType)
        {
            if (discountType is IFlyerDiscountType)
            {
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): flyer discounts are not supported.", discountType.Name, discountType.Id);
            }
        }

        /// <summary>
        /// Service-fee discount types are refused here.
        /// </summary>
        internal static void CheckDiscountIsNotServiceFee(IBaseDiscountType discountType)
        {
            if (discountType is IServiceFeeDiscountType)
            {
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): service fee discounts are not supported.", discountType.Name, discountType.Id);
            }
        }

        /// <summary>
        /// A flexible-sum type must go through the form that takes a sum.
        /// </summary>
        internal static void CheckDiscountIsNotFlexible(IBaseDiscountType discountType)
        {
            if (discountType.DiscountByFlexibleSum())
            {
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): flexible sum discounts should be added with sum.", discountType.Name, discountType.Id);
            }
        }

        /// <summary>
        /// Only flexible-sum types may be given a sum, and the sum must be above zero. Example: a
        /// sum of 0 throws.
        /// </summary>
        internal static void CheckDiscountIsFlexible(IBaseDiscountType discountType, decimal sum)
        {
            if (!discountType.DiscountByFlexibleSum())
            {
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): only flexible sum discounts can be added with sum.", discountType.Name, discountType.Id);
            }

            if (sum <= decimal.Zero)
            {
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}) with sum '{2}': sum should be greater than zero.", discountType.Name, discountType.Id, sum);
            }
        }

        /// <summary>
        /// Checks in All mode, so the user must hold both card permissions.
        /// </summary>
        internal static void CheckAssignPriceCategoryByCardPermission(IUser user)
        {
            CheckPermission(user, PermissionsCheckMode.All,
                "Access denied. User must have {0} or {1} permission to assign price category by card number.",
                Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD, Permission.CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER);
        }

        internal static void CheckAddDiscountPermission(IUser user)
        {
            CheckPermission(user, "Access denied. User must have {0} permission to add discount.", Permission.CAN_INCREASE_AND_DISCOUNT);
        }

        /// <summary>
        /// Checks in order that the type is active, that it applies in the order's restaurant
        /// section, and that it applies to the order's service type.
        /// </summary>
        internal static void CheckDiscountIsActiveAndApplicable(IBaseDiscountType discountType, IBaseOrder order)
        {
            if (!discountType.IsActive())
            {
                throw new EntityUsingException(discountType.Id, string.Format("discountType (Id = {0}, Name = {1}) is not active.", discountType.Id, discountType.Name));
            }

            if (!discountType.CanApplyFor(order.RestaurantSection))
            {
                throw new EntityUsingException(discountType.Id,
                    string.Format("discountType (Id = {0}, Name = {1}) is not active at section {2} (Id = {3}).", discountType.Id, discountType.Name, order.RestaurantSection.Name, order.RestaurantSection.Id));
            }

            if (!discountType.CanApplyFor(order.GetOrderServiceType()))
            {
                throw new EntityUsingException(discountType.Id,
                    string.Format("discountType (Id = {0}, Name = {1}) is not active for order's service type {2}.", discountType.Id, discountType.Name, order.GetOrderServiceType()));
            }
        }

        /// <summary>
        /// The card must have a discount type that is a card type applicable by card number, and
        /// the given number must match the card.
        /// </summary>
        internal static void CheckCanAddDiscountByCard(IDiscountCard discountCard, string cardNumber)
        {
            if (discountCard.Type == null)
            {
                throw new EntityUsingException(discountCard.Id, "Cannot add discount by card " + discountCard.Card + " because it hasn't associated discount type.");
            }
            if (!discountCard.Type.IsCard || !discountCard.Type.CanApplyByCardNumber)
            {
                throw new EntityUsingException(discountCard.Id, string.Format("discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number", discountCard.Type.Id, discountCard.Type.Name));
            }
            if (!discountCard.IsMatch(cardNumber))
            {
                throw new EntityUsingException(discountCard.Id, string.Format("Card number {0} is not matched to card info Id = {1}", cardNumber, discountCard.Id));
            }
        }
    }
}
