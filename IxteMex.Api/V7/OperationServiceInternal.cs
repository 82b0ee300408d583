/*
 * Serves a plug-in with order, terminal and configuration data read through the cash server's
 * service factory, and manages the locks the service holds. The instance keeps the plug-in, the
 * caller's lock token and, for a continuous service, a set of extra locks that are released on
 * dispose. Static helpers collect terminals, points of sale, sections, orders, reserves and
 * delivery orders. The change queries return the entities whose sync revision is past a given
 * value and mark deleted ones with a null entity. They also return the highest revision seen,
 * which the caller can pass in on the next call.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders.References;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Operations;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Data;
using Brarovo.Framework.Localization;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Data.View;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Data.Organization;
using IxteMex.Api.V7.Data.Security;
using Projector = IxteMex.Api.V7.Data.Projector;
using IMainThreadDispatcher = Brarovo.Framework.Common.IMainThreadDispatcher;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using ITerminal = Brarovo.CashServer.Services.Data.ITerminal;
using IPointOfSale = Brarovo.CashServer.Services.Data.IPointOfSale;
using IDeliverySettings = Brarovo.CashServer.Services.Data.IDeliverySettings;
using IDeliveryOrder = IxteMexApiV7::IxteMex.Api.Data.Orders.IDeliveryOrder;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
    using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
    /// <summary>
    /// Сервис для работы с заказами
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Resolved from the container on each access, not cached in a field.
        /// </summary>
        private static IMainThreadDispatcher MainThreadDispatcher => DiHelper.Container.Resolve<IMainThreadDispatcher>();

        /// <summary>The plug-in this service serves; its name goes into traces and errors.</summary>
        private readonly IPluginHost plugin;

        private readonly ExtensionPoints extensionPoint;

        /// <summary>The caller's locks; calls that lock more objects add theirs to it.</summary>
        private ILockedObjectsToken lockedObjectsToken;

        /// <summary>
        /// The locks a continuous service keeps until it is disposed; null when the service is not
        /// continuous.
        /// </summary>
        private volatile CompositeDisposable continuousLocks;

        /// <summary>
        /// The plug-in and the lock token are required, but the extension point is stored unchecked
        /// and may be null.
        /// </summary>
        public OperationServiceInternal(IPluginHost plugin, ExtensionPoints extensionPoint, ILockedObjectsToken lockedObjectsToken, Boolean isContinuous = false)
        {
            if (plugin == null)
                throw new ArgumentNullException(nameof(plugin));
            if (lockedObjectsToken == null)
                throw new ArgumentNullException(nameof(lockedObjectsToken));
            this.plugin = plugin;
            this.extensionPoint = extensionPoint;
            this.lockedObjectsToken = lockedObjectsToken;
            // Only continuous services get a container; in other services it stays null, so the
            // null-conditional call in Dispose skips it.
            if (isContinuous)
                continuousLocks = new CompositeDisposable();
        }

        #region Implementation of IDisposable

        /// <summary>
        /// Runs under the write side of disposingLock. The Disposed check makes a second call
        /// return early, so the base dispose and the release of continuous locks happen once.
        /// </summary>
        public override void Dispose()
        {
            using (disposingLock.GetWriteLock())
            {
                if (Disposed)
                    return;
                base.Dispose();
                // Disposing the composite disposes every lock added to it, which releases the
                // locks a continuous service kept for its lifetime.
                continuousLocks?.Dispose();
            }
        }

        #endregion

        private static IServiceFactory Services => Brarovo.CashServer.Services.ServiceFactory.Instance;

        Int32 editSessionCounter = Int32.MinValue;

        /// <summary>
        /// Recursion is allowed, so a thread that already holds this lock can take it again without
        /// deadlocking.
        /// </summary>
        private readonly ReaderWriterLockSlim disposingLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        /// <summary>
        /// A failed PIN is reported as a PermissionDeniedException built by the delegate passed in.
        /// The result is cast to ICredentials, and any other type throws InvalidCastException.
        /// </summary>
        private ICredentials AuthenticateByPin(string pin) => (ICredentials)plugin.Authentication.AuthenticateByPin(pin, message => new PermissionDeniedException(message));

        /// <summary>
        /// Looks the user up by the credentials' id. A missing user becomes an
        /// EntityNotFoundException that carries that id and the ICredentials type.
        /// </summary>
        private IUser GetUser(ICredentials credentials) => plugin.Authentication.GetUser(credentials.Id, () => new EntityNotFoundException(credentials.Id, typeof(ICredentials)));

        private static Guid GetHostAgentId() => Services.Config.CashServerConfig.AgentId;

        private static ITerminal GetHostTerminal() => Services.LocalDevices.LocalTerminal;

        private static IHostTerminalSettings GetHostTerminalSettings()
        {
            // The settings are keyed by the local terminal's id, and both the culture and the UI
            // culture come from the same current Localizer culture.
            return new HostTerminalSettings(Services.LocalDevices.LocalTerminal.Id)
            {
                IsMainTerminal = Services.MainCash.IsMainCash,
                Culture = Localizer.Culture.ToApi(),
                UICulture = Localizer.Culture.ToApi()
            };
        }

        /// <summary>
        /// Keeps only terminals that are not deleted and have a non-empty agent id, so terminals
        /// without an agent never appear in group lookups.
        /// </summary>
        private static IEnumerable<ITerminal> GetTerminals() => Services.ServerEntities.GetAllNotDeleted<ITerminal>(x => x.AgentId != Guid.Empty);

        private static IGroup GetHostTerminalsGroup() => Services.Config.Group.Current;

        internal static IEnumerable<IPointOfSale> GetTerminalsGroupPointsOfSale(IGroup group) => group.PointsOfSale;

        /// <summary>
        /// Deleted sections are dropped, so their terminals are not added to the group's terminal
        /// set.
        /// </summary>
        private static IEnumerable<IRestaurantSection> GetTerminalsGroupRestaurantSections(IGroup group) => group.RestaurantSections.Where(rs => !rs.Deleted);

        private static IEnumerable<ITerminal> GetTerminalsGroupTerminals(IGroup group)
        {
            // Points of sale without a cash register are skipped before their agent ids are read,
            // which avoids a null dereference.
            var agentIds = GetTerminalsGroupPointsOfSale(group).Select(pos => pos.CashRegister).Where(cr => cr != null).Select(cr => cr.AgentId).ToHashSet(GuidComparer.Default);
            // Collects terminals by three routes: cash-register agents of the group's points of
            // sale, terminals of its live sections, and its main terminal. Because they go into a
            // set, a terminal reached by more than one route is kept once, under the set's
            // equality.
            var terminals = GetTerminals().Where(i => agentIds.Contains(i.AgentId)).ToHashSetImplicit();
            terminals.AddRange(GetTerminalsGroupRestaurantSections(group).SelectMany(section => section.Terminals));
            if (group.MainTerminal != null)
                terminals.Add(group.MainTerminal);
            return terminals;
        }

        private static IFrontCorporatedProperties GetHostRestaurant() => Services.Config.CorporatedProps;

        private static IDeliverySettings GetHostDeliverySettings() => Services.Config.DeliverySettings;

        /// <summary>
        /// Request all the orders from the server
        /// </summary>
        /// <param name="includeDeleted">Should this function return deleted orders</param>
        /// <param name="excludeDeliveryOrders">Should this function exclude delivery orders</param>
        private static IEnumerable<IBaseOrderEntity> GetOrders(Boolean includeDeleted = false, Boolean excludeDeliveryOrders = false)
        {
            // The filter's cases work as follows. With includeDeleted, every order is returned, or
            // only common orders when delivery orders are excluded. With excludeDeliveryOrders
            // alone, only non-deleted common orders are returned. Otherwise, any non-deleted order
            // is returned, plus the deleted orders handled below.
            var orderFilter = new Func<IBaseOrderEntity, Boolean>(order =>
            {
                if (includeDeleted)
                    return !excludeDeliveryOrders || order is ICommonOrderEntity;
                if (excludeDeliveryOrders)
                    return order.Status != OrderStatus.DELETED && order is ICommonOrderEntity;
                // Without includeDeleted, a deleted order is still returned when it is a delivery
                // order whose delivery is closed (as V10's GetOrders keeps it).
                if (order.Status != OrderStatus.DELETED)
                    return true;
                // The as cast yields null for a common order, so a deleted common order is
                // filtered out here.
                var deliveryOrder = order as IDeliveryOrderEntity;
                return deliveryOrder != null && deliveryOrder.Delivery.Status == DeliveryStatus.Closed;
            });
            return Services.FrontEntities.GetAll(orderFilter);
        }

        /// <summary>
        /// Request delivery orders from the server
        /// </summary>
        /// <param name="includeDeleted">Should this function return deleted orders</param>
        private static IEnumerable<IBaseOrderEntity> GetDeliveryOrders(Boolean includeDeleted = false)
        {
            // A deleted delivery order is still kept when its delivery is closed, matching the
            // rule used in GetOrders.
            var orderFilter = new Func<IDeliveryOrderEntity, Boolean>(order => includeDeleted ||
                order.Status != OrderStatus.DELETED || order.Delivery.Status == DeliveryStatus.Closed);
            // The filter's parameter type selects the entity type, so only delivery orders are
            // queried.
            return Services.FrontEntities.GetAll(orderFilter);
        }

        /// <summary>
        /// Request reserves from the server
        /// </summary>
        private static IEnumerable<IReserveEntity> GetReserves()
        {
            return Services.FrontEntities.GetAll<IReserveEntity>();
        }

        /// <summary>
        /// Request the orders changed after the given revision from the server
        /// </summary>
        /// <param name="revisionFrom">Revision which orders should be newer than</param>
        /// <param name="excludeDeliveryOrders">Should this function exclude delivery orders</param>
        private static ChangedEntities<IOrder> GetChangedOrders(Int32 revisionFrom, Boolean excludeDeliveryOrders = false)
        {
            // Both local functions capture revisionFrom. Excluding delivery orders limits both the
            // changed and the deleted queries to common orders.
            var (changed, deletedOrders) = excludeDeliveryOrders ? GetCommonOrders() : GetAllOrders();
            var projector = new Projector();
            // An order that appears both as changed and in the deleted map is reported only once,
            // as deleted, with a null entity and the revision stored in the map.
            var projectedChanged = changed
                .Where(o => !deletedOrders.ContainsKey(o.Id))
                .Select(o => new { changedEntity = new ChangedEntity<IOrder>(o.Id, projector.CreateFrom(o)), syncRevision = o.SyncRevision })
                .Concat(deletedOrders.Select(o => new { changedEntity = new ChangedEntity<IOrder>(o.Key, null), syncRevision = o.Value })).ToList();
            // The returned revision is the highest across changed and deleted entries: for
            // example, changed orders at 12 and 15 and a deletion at 14 give 15. With no entries,
            // revisionFrom is returned unchanged, so polling again from it repeats the same query.
            return projectedChanged.Count != 0
                ? new ChangedEntities<IOrder>(projectedChanged.Select(e => e.changedEntity).ToList(), projectedChanged.Max(e => e.syncRevision))
                : new ChangedEntities<IOrder>(Array.Empty<ChangedEntity<IOrder>>(), revisionFrom);

            (IReadOnlyList<IBaseOrderEntity> changedOrders, IReadOnlyDictionary<Guid, Int32> deletedOrders) GetCommonOrders()
            {
                // An order counts as changed only when its sync revision is strictly greater than
                // revisionFrom and IsOrderStatusValid(true) accepts its status.
                var orders = Services.FrontEntities.GetAll(new Func<ICommonOrderEntity, bool>(order =>
                     order.SyncRevision > revisionFrom
                     && order.IsOrderStatusValid(true)));

                // Maps the id of each order deleted since revisionFrom to the revision of its
                // deletion; this is the revision used for its entry in the result.
                var deleted = Services.FrontEntities.GetDeletedSynchronizedFrontEntities<ICommonOrderEntity>(revisionFrom);

                return (orders, deleted);
            }

            (IReadOnlyList<IBaseOrderEntity> changedOrders, IReadOnlyDictionary<Guid, Int32> deletedOrders) GetAllOrders()
            {
                var orders = Services.FrontEntities.GetAll(new Func<IBaseOrderEntity, Boolean>(order =>
                    order.SyncRevision > revisionFrom
                    && order.IsOrderStatusValid(true)));

                var deleted = Services.FrontEntities.GetDeletedSynchronizedFrontEntities<IBaseOrderEntity>(revisionFrom);

                return (orders, deleted);
            }
        }

        /// <summary>
        /// Request the delivery orders changed after the given revision from the server
        /// </summary>
        /// <param name="revisionFrom">Revision which orders should be newer than</param>
        private static ChangedEntities<IDeliveryOrder> GetChangedDeliveryOrders(Int32 revisionFrom)
        {
            // Applies the same changed-and-deleted scheme as GetChangedOrders, limited to delivery
            // orders and projected to the delivery-order interface.
            var orders = Services.FrontEntities.GetAll(
                new Func<IDeliveryOrderEntity, Boolean>(
                    order => order.SyncRevision > revisionFrom && order.IsOrderStatusValid(true)));
            var deletedOrders =
                Services.FrontEntities.GetDeletedSynchronizedFrontEntities<IDeliveryOrderEntity>(revisionFrom);
            var projector = new Projector();
            var projectedChanged = orders
                .Where(o => !deletedOrders.ContainsKey(o.Id))
                .Select(o => new
                {
                    changedEntity =
                        new ChangedEntity<IDeliveryOrder>(o.Id, projector.CreateFrom(o)),
                    syncRevision = o.SyncRevision
                })
                .Concat(
                    deletedOrders.Select(o => new
                        { changedEntity = new ChangedEntity<IDeliveryOrder>(o.Key, null), syncRevision = o.Value }))
                .ToList();
            // As in GetChangedOrders, this returns the highest revision among the entries, or
            // revisionFrom when none changed.
            return projectedChanged.Count != 0
                ? new ChangedEntities<IDeliveryOrder>(projectedChanged.Select(e => e.changedEntity).ToList(),
                    projectedChanged.Max(e => e.syncRevision))
                : new ChangedEntities<IDeliveryOrder>(Array.Empty<ChangedEntity<IDeliveryOrder>>(), revisionFrom);
        }
    }
}
