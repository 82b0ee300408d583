/*
 * Serves plug-ins through the IOperationService interface. Each call checks its arguments, turns
 * the caller's API objects into cash server entities, and forwards the work, mostly to
 * OperationServiceInternal. Entity results are projected back to API types. Every interface call
 * except GetTerminalsGroupPointsOfSale refuses to run unless the extension point is the zero
 * value. Each call does its work inside PreventDisposing, which holds a read lock on
 * disposingLock. Dispose takes the write lock, so it waits for running calls to finish, and later
 * calls get ObjectDisposedException. Private static helpers reach shared cash server state through
 * the ServiceFactory singleton.
 */
extern alias IxteMexApiV7;
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Data.Organization;
using IPointOfSale = IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale;
using IPaymentType = IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType;
using IUser = IxteMexApiV7::IxteMex.Api.Data.Security.IUser;
using IRole = IxteMexApiV7::IxteMex.Api.Data.Security.IRole;
using IAllergenGroup = IxteMexApiV7::IxteMex.Api.Data.Orders.IAllergenGroup;
using ICafeSession = IxteMexApiV7::IxteMex.Api.Data.Device.ICafeSession;
using IDeliverySettings = Brarovo.CashServer.Services.Data.IDeliverySettings;
using IDonationType = Brarovo.CashServer.Services.Data.IDonationType;

#endregion

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
    internal sealed partial class OperationService : DisconnectableMarshalByRefObject, IOperationService
    {
        /// <summary>
        /// Shared by all instances; the debug traces below write the calling plug-in's name through
        /// it.
        /// </summary>
        private static readonly log4net.ILog Log = Brarovo.Framework.Common.LogFactory.Instance.GetLogger(typeof(OperationService));

        #region IOperationService members

        /// <summary>
        /// The only interface call here without the extension point check, so notification handler
        /// services may use it too.
        /// </summary>
        IReadOnlyList<IPointOfSale> IOperationService.GetTerminalsGroupPointsOfSale(ITerminalsGroup terminalsGroup)
        {
            if (terminalsGroup == null) throw new ArgumentNullException("terminalsGroup");

            // The caller's group is resolved to a server group before the read lock is taken; only
            // the lookup of its points of sale runs under the lock.
            var group = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing())
            {
                // One Projector serves the whole list. ToList runs the lazy query while the read
                // lock is still held, so no enumeration happens after the lock is released or the
                // list is handed back.
                var projector = new Projector();
                return GetTerminalsGroupPointsOfSale(group).Select(pointOfSale => projector.CreateFrom(pointOfSale)).ToList();
            }
        }

        ICafeSession IOperationService.TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister)
        {
            if (cashRegister == null) throw new ArgumentNullException("cashRegister");
            // Any extension point other than the zero value is rejected, as the message says, for
            // services given to notification event handlers. The same guard opens most calls
            // below.
            if (extensionPoint != 0)
                throw new InvalidOperationException(string.Format("Method “TryGetCafeSessionByCashRegister” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            // Resolving happens outside the lock; the session lookup and its projection run under
            // it.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                return new Projector().CreateFrom(GetCafeSessionByCashRegister(cashRegisterSource));
            }
        }

        string IOperationService.GetPaymentSystemName(IPaymentType paymentType)
        {
            // Only the argument is checked here; a resolved payment type that is not non-cash
            // still gives an empty name rather than an error.
            if (paymentType == null) throw new ArgumentNullException("paymentType");
            if (extensionPoint != 0)
                throw new InvalidOperationException(string.Format("Method “GetPaymentSystemName” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                return GetPaymentSystemName(paymentTypeSource);
            }
        }

        void IOperationService.SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
        {
            // Each of the three strings must be non-null, but empty strings pass through to the
            // internal service unchanged.
            if (guestName == null) throw new ArgumentNullException("guestName");
            if (guestId == null) throw new ArgumentNullException("guestId");
            if (roomNumber == null) throw new ArgumentNullException("roomNumber");
            if (extensionPoint != 0)
                throw new InvalidOperationException(string.Format("Method “SendHrsCardTransactionToServer” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            using (PreventDisposing())
            {
                SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);
            }
        }

        /// <summary>
        /// There is no null check because both the order id and the order number are value types;
        /// they go to the internal lookup as given.
        /// </summary>
        IPastOrder IOperationService.GetPastOrder(Guid orderId, int orderNumber)
        {
            if (extensionPoint != 0)
                throw new InvalidOperationException(string.Format("Method “GetPastOrder” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            using (PreventDisposing())
            {
                return GetPastOrder(orderId, orderNumber);
            }
        }

        IHostTerminal IOperationService.TryGetLastChangedOrderTerminal(IOrder order)
        {
            if (order == null) throw new ArgumentNullException("order");
            if (extensionPoint != 0)
                throw new InvalidOperationException(string.Format("Method “TryGetLastChangedOrderTerminal” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            // The order is resolved through the internal service; GetLastChangedTerminal then
            // reads only its last changed terminal id.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                return GetLastChangedTerminal(orderSource);
            }
        }

        void IOperationService.StartService(ICredentials credentials, IOrder order, IOrderServiceItem service)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (service == null) throw new ArgumentNullException("service");
            if (extensionPoint != 0)
                throw new InvalidOperationException(string.Format("Method “StartService” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                // The user is looked up inside the lock by the credentials' id. A missing user
                // makes GetUser raise the "User not found" SecurityException, so StartService is
                // never reached.
                var user = GetUser(credentials);
                StartService(user, orderSource, service);
            }
        }

        void IOperationService.StopService(ICredentials credentials, IOrder order, IOrderServiceItem service)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (service == null) throw new ArgumentNullException("service");
            if (extensionPoint != 0)
                throw new InvalidOperationException(string.Format("Method “StopService” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                // Same order as StartService: resolve the order, then the user under the lock,
                // then stop.
                var user = GetUser(credentials);
                StopService(user, orderSource, service);
            }
        }

        byte[] IOperationService.GetOrganizationFingerprint()
        {
            if (extensionPoint != 0)
                throw new InvalidOperationException(string.Format("Method “GetOrganizationFingerprint” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            using (PreventDisposing())
            {
                // Logged at debug level with the plug-in's name before the fingerprint is fetched.
                Log.DebugFormat("Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name);
                return GetOrganizationFingerprint();
            }
        }

        /// <summary>
        /// The two lists must be non-null but may be empty; they are passed to the internal service
        /// as they are, without being resolved.
        /// </summary>
        bool IOperationService.ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
        {
            if (order == null) throw new ArgumentNullException("order");
            if (cookingItems == null) throw new ArgumentNullException("cookingItems");
            if (separateModifiers == null) throw new ArgumentNullException("separateModifiers");
            if (extensionPoint != 0)
                throw new InvalidOperationException(string.Format("Method “ChangeKitchenOrderItemsProcessingStatus” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            // Only the kitchen order is resolved to its server entity; the item lists keep their
            // API types.
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                return ChangeKitchenOrderItemsProcessingStatus(kitchenOrderSource, cookingItems, separateModifiers, newStatus);
            }
        }

        bool IOperationService.OpenPersonalSession(ICredentials credentials, IRole role)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (extensionPoint != 0)
                throw new InvalidOperationException(string.Format("Method “OpenPersonalSession” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            // The role is optional; a null role is passed on as null rather than resolved, and
            // OpenPersonalSession receives it that way.
            var roleSource = role != null ? GetRoleSource(role) : null;
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name);
                return OpenPersonalSession(user, roleSource);
            }
        }

        bool IOperationService.ClosePersonalSession(ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (extensionPoint != 0)
                throw new InvalidOperationException(string.Format("Method “ClosePersonalSession” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            using (PreventDisposing())
            {
                // Unlike OpenPersonalSession, no role is involved; the user found by the
                // credentials is the one whose session closes.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);
                return ClosePersonalSession(user);
            }
        }

        IReadOnlyList<IRole> IOperationService.GetUserRoles(IUser user)
        {
            if (user == null) throw new ArgumentNullException("user");
            if (extensionPoint != 0)
                throw new InvalidOperationException(string.Format("Method “GetUserRoles” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            // The API user is resolved to the server user, whose active roles are then projected
            // one by one.
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                var projector = new Projector();
                return GetUserRoles(userSource).Select(role => projector.CreateFrom(role)).ToList();
            }
        }

        /// <summary>
        /// The order root item is handed to the internal service as it is, without being resolved
        /// to a server entity first.
        /// </summary>
        IReadOnlyList<IAllergenGroup> IOperationService.GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem)
        {
            if (orderRootItem == null) throw new ArgumentNullException("orderRootItem");
            if (extensionPoint != 0)
                throw new InvalidOperationException(string.Format("Method “GetAllergenGroupsByOrderRootItem” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            using (PreventDisposing())
            {
                var projector = new Projector();
                return GetAllergenGroupsByOrderRootItem(orderRootItem).Select(group => projector.CreateFrom(group)).ToList();
            }
        }

        IReadOnlyList<IAllergenGroup> IOperationService.GetAllergenGroupsByProductIds(Guid[] productIds)
        {
            // A null array is rejected; the ids themselves are not checked here.
            if (productIds == null) throw new ArgumentNullException("productIds");
            if (extensionPoint != 0)
                throw new InvalidOperationException(string.Format("Method “GetAllergenGroupsByProductIds” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            using (PreventDisposing())
            {
                var projector = new Projector();
                return GetAllergenGroupsByProductIds(productIds).Select(group => projector.CreateFrom(group)).ToList();
            }
        }

        #endregion

        #region Fields

        /// <summary>The plug-in this service serves; its name goes into traces and errors.</summary>
        private readonly IPluginHost plugin;

        /// <summary>
        /// The zero value marks the default service; the guards above reject every other value for
        /// most calls.
        /// </summary>
        private readonly ExtensionPoints extensionPoint;

        /// <summary>
        /// The internal operation service of the same plug-in, extension point and locks (as V8-V10
        /// wrap theirs): it resolves the caller's objects and runs the operations.
        /// </summary>
        private readonly OperationServiceInternal service;

        /// <summary>The caller's locks.</summary>
        private ILockedObjectsToken lockedObjectsToken;

        /// <summary>Held for reading by the calls (PreventDisposing), for writing by Dispose.</summary>
        private readonly ReaderWriterLockSlim disposingLock;

        /// <summary>
        /// The locks a continuous service keeps until it is disposed; null when the service is not
        /// continuous.
        /// </summary>
        private volatile CompositeDisposable continuousLocks;

        /// <summary>The number of the last edit session handed out.</summary>
        private int editSessionCounter;

        #endregion

        #region Ctor & Dispose

        /// <summary>
        /// The lock and counter are set before the argument checks. A null plugin or token then
        /// throws without creating the internal service.
        /// </summary>
        public OperationService(IPluginHost plugin, ExtensionPoints extensionPoint, ILockedObjectsToken lockedObjectsToken, bool isContinuous = false)
        {
            editSessionCounter = int.MinValue;
            // Recursion support lets a thread that already holds the read lock enter
            // PreventDisposing again without deadlocking.
            disposingLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            if (plugin == null) throw new ArgumentNullException("plugin");
            if (lockedObjectsToken == null) throw new ArgumentNullException("lockedObjectsToken");

            this.plugin = plugin;
            this.extensionPoint = extensionPoint;
            this.lockedObjectsToken = lockedObjectsToken;
            // The internal service gets the same plug-in, extension point, token and continuity
            // flag, and is disposed together with this one.
            service = new OperationServiceInternal(plugin, extensionPoint, lockedObjectsToken, isContinuous);
            // Only a continuous service gets a container for kept locks; otherwise continuousLocks
            // stays null and Dispose skips it.
            if (isContinuous)
                continuousLocks = new CompositeDisposable();
        }

        /// <summary>
        /// Disposes the base object, then the internal service, then any continuous locks, all
        /// under the write lock.
        /// </summary>
        public override void Dispose()
        {
            // The write lock is granted only after every call that holds a read lock from
            // PreventDisposing has finished. A call that arrives later sees Disposed and throws.
            using (disposingLock.GetWriteLock())
            {
                // Once Disposed is true, a later Dispose returns here without touching the
                // internal service or the locks again.
                if (Disposed)
                    return;

                base.Dispose();
                service.Dispose();
                // The volatile field is read once into a local, so the null check and the Dispose
                // call act on the same container.
                var locks = continuousLocks;
                if (locks == null)
                    return;
                locks.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Returns a held read lock for the caller's using block. As long as it is held, Dispose
        /// cannot start.
        /// </summary>
        private ReaderWriterLockSlimExtensions.ReadLock PreventDisposing()
        {
            // The lock is taken before Disposed is read, so disposal cannot complete between the
            // check and the work the caller does under the lock.
            var readLock = disposingLock.GetReadLock();
            if (!Disposed)
                return readLock;

            // The read lock is released before throwing, because the caller never gets the handle
            // it would dispose.
            readLock.Dispose();
            // The message is the type name followed by the extension point in parentheses, for
            // example "OperationService (value)".
            throw new ObjectDisposedException(string.Format("{0} ({1})", GetType().Name, extensionPoint));
        }

        #region Private static properties

        /// <summary>
        /// Every access goes back to ServiceFactory.Instance, so the helpers below always see the
        /// current service set.
        /// </summary>
        private static IServiceFactory Services
        {
            get { return ServiceFactory.Instance; }
        }

        #endregion

        #region Private methods

        private ICredentials AuthenticateByPin(string pin)
        {
            // The result is cast to the API credentials type. The lambda builds the
            // SecurityException that carries the authentication service's failure message.
            return (ICredentials)plugin.Authentication.AuthenticateByPin(pin,
                message => new System.Security.SecurityException("Failed authentication. Message: " + message));
        }

        private Brarovo.CashServer.Services.Data.IUser GetUser(ICredentials credentials)
        {
            // The lookup uses only the credentials' id; the factory supplies the exception for an
            // unknown id.
            return plugin.Authentication.GetUser(credentials.Id,
                () => new System.Security.SecurityException("User not found"));
        }

        private static IEnumerable<Brarovo.CashServer.Services.Data.IPointOfSale> GetCurrentTerminalPointsOfSale()
        {
            return Services.LocalDevices.PointsOfSale;
        }

        private static Guid GetAgentId()
        {
            return Services.Config.CashServerConfig.AgentId;
        }

        private static IGroup GetCurrentGroup()
        {
            return Services.Config.Group.Current;
        }

        private static IHostTerminal GetHostTerminal()
        {
            // The local terminal counts as compatible with single-instance plug-ins exactly when
            // it is the main cash register.
            return new HostTerminal(Services.LocalDevices.LocalTerminal.Id)
            {
                Name = Services.LocalDevices.LocalTerminal.FriendlyName,
                SingleInstancePluginsCompatible = Services.MainCash.IsMainCash
            };
        }

        private static IFrontCorporatedProperties GetCurrentRestaurant()
        {
            return Services.Config.CorporatedProps;
        }

        private static IDeliverySettings GetDeliverySettings()
        {
            return Services.Config.DeliverySettings;
        }

        private static IEnumerable<IRestaurantSection> GetSections()
        {
            return Services.Config.Group.Current.RestaurantSections;
        }

        private static IEnumerable<IBaseOrderEntity> GetOrders()
        {
            // Deleted orders are filtered out here, matching TryGetOrderById.
            return Services.FrontEntities.GetAll<IBaseOrderEntity>(
                order => order.Status != OrderStatus.DELETED);
        }

        private static IBaseOrderEntity TryGetOrderById(Guid id)
        {
            var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(id);
            // A deleted order is treated the same as a missing one, so callers cannot tell the two
            // apart.
            if (order == null || order.Status == OrderStatus.DELETED)
                return null;
            return order;
        }

        private IBaseOrderEntity GetOrderById(Guid id)
        {
            var order = TryGetOrderById(id);
            // Wraps TryGetOrderById for callers that need an order: both missing and deleted ids
            // end in EntityNotFoundException.
            if (order == null) throw new EntityNotFoundException(id, typeof (IBaseOrderEntity));
            return order;
        }

        private static string TryGetOrderExternalDataByKey(Guid orderId, string key)
        {
            if (key == null) throw new ArgumentNullException("key");
            // Unlike TryGetOrderById, this lookup does not skip deleted orders.
            var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(orderId);
            if (order == null) return null;
            // A missing key gives null through the null-conditional, the same as a missing order.
            return order.ExternalData.GetOrDefault(key)?.Data;
        }

        private static IReadOnlyList<IDonationType> GetDonationTypesCompatibleWith(IBaseOrderEntity order)
        {
            if (order == null) throw new ArgumentNullException("order");

            // The true flag is passed to the order's own donation type lookup, and its list is
            // returned unchanged.
            return order.GetAvailableDonationTypes(true);
        }

        private static IEnumerable<IProduct> GetActiveProducts()
        {
            // Excludes the two predefined rounding products as well as deleted ones.
            return Services.ServerEntities.GetAllNotDeleted<IProduct>(product =>
                product.Id != PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id &&
                product.Id != PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id);
        }

        private static IEnumerable<IProduct> GetInactiveProducts()
        {
            // Filters the full product set, so deleted rounding products are included here, unlike
            // GetActiveProducts.
            return GetAllProducts().Where(product => product.Deleted);
        }

        private static IEnumerable<IProduct> GetAllProducts()
        {
            return Services.ServerEntities.GetAll<IProduct>();
        }

        private static IEnumerable<ISimpleChoiceBinding> GetSimpleModifiers(IProduct product, IClientPriceCategory priceCategory)
        {
            if (product == null) throw new ArgumentNullException("product");

            // Each binding is checked against the given price category only; the other validity
            // arguments are null or false.
            return product.SimpleModifiers.Where(m => Services.Products.IsValid(m, null, priceCategory, null, false));
        }

        private static IEnumerable<IGroupChoiceBinding> GetGroupModifiers(IProduct product, IClientPriceCategory priceCategory)
        {
            if (product == null) throw new ArgumentNullException("product");

            return product.GroupModifiers.Where(m => Services.Products.IsValid(m, null, priceCategory, null, false));
        }

        private static IEnumerable<ISimpleChoiceBinding> GetCommonSimpleModifiers(IModifierSchema modifierSchema, IClientPriceCategory priceCategory)
        {
            if (modifierSchema == null) throw new ArgumentNullException("modifierSchema");

            // Common modifiers are the non-splittable ones. Together with
            // GetSplittableSimpleModifiers, this splits the schema's valid simple modifiers into
            // two disjoint sets.
            return modifierSchema.SimpleModifiers.Where(
                m => !m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false));
        }

        private static IEnumerable<IGroupChoiceBinding> GetCommonGroupModifiers(IModifierSchema modifierSchema, IClientPriceCategory priceCategory)
        {
            if (modifierSchema == null) throw new ArgumentNullException("modifierSchema");
            // The group-modifier counterpart of GetCommonSimpleModifiers, keeping only
            // non-splittable bindings.
            return modifierSchema.GroupModifiers.Where(
                m => !m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false));
        }

        private static IEnumerable<ISimpleChoiceBinding> GetSplittableSimpleModifiers(IModifierSchema modifierSchema, IClientPriceCategory priceCategory)
        {
            if (modifierSchema == null) throw new ArgumentNullException("modifierSchema");
            // Keeps the splittable bindings that GetCommonSimpleModifiers leaves out, with the
            // same validity check.
            return modifierSchema.SimpleModifiers.Where(
                m => m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false));
        }

        private static IEnumerable<IGroupChoiceBinding> GetSplittableGroupModifiers(IModifierSchema modifierSchema, IClientPriceCategory priceCategory)
        {
            if (modifierSchema == null) throw new ArgumentNullException("modifierSchema");
            // The splittable half of the schema's group modifiers, complementing
            // GetCommonGroupModifiers.
            return modifierSchema.GroupModifiers.Where(
                m => m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false));
        }

        /// <summary>
        /// Resolution of API objects is done by the internal service, which was built with the same
        /// plug-in and extension point.
        /// </summary>
        private IGroup GetTerminalsGroupSource(ITerminalsGroup terminalsGroup) => service.GetTerminalsGroupSource(terminalsGroup);

        private static IEnumerable<Brarovo.CashServer.Services.Data.IPointOfSale> GetTerminalsGroupPointsOfSale(IGroup group) => OperationServiceInternal.GetTerminalsGroupPointsOfSale(group);

        private ICashRegister GetCashRegisterInfoSource(ICashRegisterInfo cashRegister) => service.GetCashRegisterInfoSource(cashRegister);

        private static Brarovo.CashServer.Services.Data.ICafeSession GetCafeSessionByCashRegister(ICashRegister cashRegister) => OperationServiceInternal.GetCafeSessionByCashRegister(cashRegister);

        private Brarovo.CashServer.Services.Data.IPaymentType GetPaymentTypeSource(IPaymentType paymentType) => service.GetPaymentTypeSource(paymentType);

        /// <summary>
        /// Payment types that are not non-cash, or have no payment system, give an empty string.
        /// </summary>
        private static string GetPaymentSystemName(Brarovo.CashServer.Services.Data.IPaymentType paymentType)
        {
            // The null-conditional chain covers both a base type that is not non-cash and a
            // non-cash type with no payment system.
            var nonCashPaymentType = paymentType.BaseType as INonCashPaymentType;
            return nonCashPaymentType?.PaymentSystem?.Name ?? string.Empty;
        }

        private void SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber) => service.SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);

        private static IPastOrder GetPastOrder(Guid orderId, int orderNumber) => OperationServiceInternal.GetPastOrder(orderId, orderNumber);

        private IBaseOrderEntity GetOrderSource(IOrder order) => service.GetOrderSource(order);

        /// <summary>
        /// Compatible only when the terminal is known on the server and either no main terminal is
        /// set for the group or this terminal is that main terminal.
        /// </summary>
        private static IHostTerminal GetLastChangedTerminal(IBaseOrderEntity order)
        {
            // The terminal may be missing on the server; TryGet then gives null, and the name
            // below stays null.
            var terminal = Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITerminal>(order.LastChangedTerminalId);
            var mainTerminalId = Services.Config.Group.Current.MainTerminal?.Id;
            // The id is always the order's recorded one. For example, if the group's main terminal
            // is A and the order was last changed on B, B is returned with
            // SingleInstancePluginsCompatible false.
            return new HostTerminal(order.LastChangedTerminalId)
            {
                Name = terminal?.FriendlyName,
                SingleInstancePluginsCompatible = terminal != null && (mainTerminalId == null || mainTerminalId == terminal.Id)
            };
        }

        private void StartService(Brarovo.CashServer.Services.Data.IUser user, IBaseOrderEntity order, IOrderServiceItem orderService) => service.StartService(user, order, orderService);

        private void StopService(Brarovo.CashServer.Services.Data.IUser user, IBaseOrderEntity order, IOrderServiceItem orderService) => service.StopService(user, order, orderService);

        private static byte[] GetOrganizationFingerprint() => OperationServiceInternal.GetOrganizationFingerprint();

        private Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder GetKitchenOrderSource(IKitchenOrder order) => service.GetKitchenOrderSource(order);

        private static bool ChangeKitchenOrderItemsProcessingStatus(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
            => OperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(order, cookingItems, separateModifiers, newStatus);

        private Brarovo.CashServer.Services.Data.IRole GetRoleSource(IRole role) => service.GetRoleSource(role);

        /// <summary>The authenticated user opens a personal session of his own.</summary>
        private static bool OpenPersonalSession(Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.IRole role) => OperationServiceInternal.OpenPersonalSession(user, role, user);

        /// <summary>
        /// The same user is passed as both arguments, so a session can only be closed by its owner
        /// through this call.
        /// </summary>
        private static bool ClosePersonalSession(Brarovo.CashServer.Services.Data.IUser user) => OperationServiceInternal.ClosePersonalSession(user, user);

        private Brarovo.CashServer.Services.Data.IUser GetUserSource(IUser user) => service.GetUserSource(user);

        /// <summary>Only the user's active roles.</summary>
        private static IEnumerable<Brarovo.CashServer.Services.Data.IRole> GetUserRoles(Brarovo.CashServer.Services.Data.IUser user) => user.GetActiveRoles();

        /// <summary>
        /// Returns the internal service's lazy sequence; the interface method projects it to a list
        /// while the lock is held.
        /// </summary>
        private static IEnumerable<Brarovo.CashServer.Services.Data.IAllergenGroup> GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem) => OperationServiceInternal.GetAllergenGroupsByOrderRootItem(orderRootItem);

        /// <summary>
        /// The id array is passed on unchanged; the interface method projects and materializes the
        /// result under the read lock.
        /// </summary>
        private static IEnumerable<Brarovo.CashServer.Services.Data.IAllergenGroup> GetAllergenGroupsByProductIds(Guid[] productIds) => OperationServiceInternal.GetAllergenGroupsByProductIds(productIds);

        #endregion
    }
}
