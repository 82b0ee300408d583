/*
 * Implements the plugin-facing IOperationService operations by delegating to cash-server services,
 * which are reached through the ServiceFactory.Instance singleton. Most explicit interface methods
 * follow one path: they check arguments for null and reject the call unless this instance was
 * built for ExtensionPoints.Default. They then map the API object passed in to its cash-server
 * source entity and run the private implementation inside a PreventDisposing scope. Results are
 * projected back into API types through a fresh Data.Projector. The private static helpers read
 * configuration, local devices and entity stores, and they treat orders with DELETED status as
 * absent. Dispose takes the write side of disposingLock and also disposes the continuous locks
 * when this instance was built for continuous use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Modifiers;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Exceptions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V7Preview3.Data.Organization;
using IxteMex.Api.Data.Orders;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Data;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMex.Api.V7Preview3.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using ICashRegisterInfo = IxteMex.Api.Data.Device.ICashRegisterInfo;
using IPointOfSale = IxteMex.Api.Data.Organization.IPointOfSale;
using ITerminalsGroup = IxteMex.Api.Data.Organization.ITerminalsGroup;
using IUser = IxteMex.Api.Data.Security.IUser;
using IRole = IxteMex.Api.Data.Security.IRole;
using ITransportSettings = IxteMex.Api.Data.Organization.ITransportSettings;
using ICafeSession = IxteMex.Api.Data.Device.ICafeSession;
using IPaymentType = IxteMex.Api.Data.Payments.IPaymentType;
using IKitchenOrder = IxteMex.Api.Data.Kitchen.IKitchenOrder;
using IAllergenGroup = IxteMex.Api.Data.Orders.IAllergenGroup;

namespace IxteMex.Api.V7Preview3
{
    internal sealed partial class OperationService : DisconnectableMarshalByRefObject, IOperationService
    {
        /// <summary>
        /// Builds a service for one plugin. The plugin and lockedObjectsToken arguments are
        /// required, and extensionPoint decides which operations may be called. With isContinuous
        /// set, the constructor also creates a CompositeDisposable that Dispose releases together
        /// with the service.
        /// </summary>
        public OperationService(IPluginHost plugin, ExtensionPoints extensionPoint, ILockedObjectsToken lockedObjectsToken, bool isContinuous = false)
        {
            // The counter starts at int.MinValue rather than zero. It is set before the argument
            // checks, together with the lock.
            editSessionCounter = int.MinValue;
            // SupportsRecursion lets a thread that already holds this lock take it again rather
            // than get a LockRecursionException.
            disposingLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            // The checks come after the field initialisation above. A throw here still leaves no
            // usable object, because construction fails as a whole.
            if (plugin == null)
                throw new ArgumentNullException(nameof(plugin));
            if (lockedObjectsToken == null)
                throw new ArgumentNullException(nameof(lockedObjectsToken));

            this.plugin = plugin;
            this.extensionPoint = extensionPoint;
            this.lockedObjectsToken = lockedObjectsToken;
            // continuousLocks stays null for non-continuous services. Dispose relies on that
            // through its null-conditional call.
            if (isContinuous)
                continuousLocks = new CompositeDisposable();
        }

        /// <summary>
        /// Runs under the write lock, so it is serialised with any other holder of disposingLock. A
        /// second call sees Disposed and returns at once, so base.Dispose and the continuous-lock
        /// disposal each run at most once.
        /// </summary>
        public override void Dispose()
        {
            using (disposingLock.GetWriteLock())
            {
                if (Disposed)
                    return;

                // base.Dispose runs before the continuous locks are released. After the first
                // call, Disposed is checked at the top and a repeat call returns early.
                base.Dispose();
                continuousLocks?.Dispose();
            }
        }

        /// <summary>
        /// Not cached. Each access returns whatever ServiceFactory.Instance holds at that moment,
        /// and every static helper below reads services through it.
        /// </summary>
        private static IServiceFactory Services
        {
            get
            {
                return ServiceFactory.Instance;
            }
        }

        /// <summary>
        /// Hands the authentication service a factory for the exception to throw. A failed PIN
        /// therefore surfaces to the plugin as an AuthenticationException that carries the
        /// service's message.
        /// </summary>
        private ICredentials AuthenticateByPin(string pin)
        {
            return plugin.Authentication.AuthenticateByPin(pin, message => new AuthenticationException(message));
        }
        
        /// <summary>
        /// Ищет пользователя по обёртке на него.
        /// </summary>
        private CashServer.Services.Data.IUser GetUser(ICredentials credentials)
        {
            // Looks the user up by credentials.Id only. An unknown id throws
            // AuthenticationException("Cannot get current user"). A null credentials argument
            // would fail on the property access, so every caller in this file checks credentials
            // for null first.
            return plugin.Authentication.GetUser(credentials.Id, () => new AuthenticationException("Cannot get current user"));
        }

        /// <summary>
        /// Возвращает список точек продажи, к которым привязан текущий терминал.
        /// </summary>
        private static IEnumerable<CashServer.Services.Data.IPointOfSale> GetCurrentTerminalPointsOfSale()
        {
            return Services.LocalDevices.GetLocalTerminalAssignedPointsOfSale();
        }

        private static Guid GetAgentId()
        {
            return Services.Config.CashServerConfig.AgentId;
        }

        /// <summary>
        /// Возвращает текущею сеть.
        /// </summary>
        private static CashServer.Services.Data.IGroup GetCurrentGroup()
        {
            return Services.Config.Group.Current;
        }

        /// <summary>
        /// Возвращает данные о хост-терминале.
        /// </summary>
        private static IHostTerminal GetHostTerminal()
        {
            // Both the id and the friendly name come from the local terminal.
            // SingleInstancePluginsCompatible is true only when this cash server is the main cash.
            return new HostTerminal(Services.LocalDevices.LocalTerminal.Id)
            {
                Name = Services.LocalDevices.LocalTerminal.FriendlyName,
                SingleInstancePluginsCompatible = Services.MainCash.IsMainCash
            };
        }

        /// <summary>
        /// Возвращает юридическао лицо
        /// </summary>
        private static IFrontCorporatedProperties GetCurrentRestaurant()
        {
            return Services.Config.CorporatedProps;
        }

        private static IDeliverySettings GetDeliverySettings()
        {
            return Services.Config.DeliverySettings;
        }

        /// <summary>
        /// Возвращает отделения текущей сети.
        /// </summary>
        private static IEnumerable<IRestaurantSection> GetSections()
        {
            // Reads the current group on each call, so a change of group shows up in the next
            // call.
            var group = Services.Config.Group.Current;
            return group.RestaurantSections;
        }

        private static IEnumerable<IBaseOrderEntity> GetOrders()
        {
            // Filters by status only. Every non-DELETED order of any type deriving from
            // IBaseOrderEntity is returned, and the sequence is lazy over the front entity store.
            return Services.FrontEntities.GetAll<IBaseOrderEntity>(order => order.Status != OrderStatus.DELETED);
        }

        private static IBaseOrderEntity TryGetOrderById(Guid id)
        {
            var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(id);
            // A missing order and a DELETED one both come back as null, so callers cannot tell
            // them apart. For example, an id whose order has Status == DELETED gives null here and
            // EntityNotFoundException in GetOrderById.
            return order != null && order.Status != OrderStatus.DELETED ? order : null;
        }

        private IBaseOrderEntity GetOrderById(Guid id)
        {
            // The throw expression turns the null from TryGetOrderById into an
            // EntityNotFoundException carrying the id and the IBaseOrderEntity type.
            return TryGetOrderById(id) ?? throw new EntityNotFoundException(id, typeof(IBaseOrderEntity));
        }

        private static string TryGetOrderExternalDataByKey(Guid orderId, string key)
        {
            // A null key is rejected before any lookup, even when the order does not exist.
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            // Calls TryGet directly rather than TryGetOrderById, so external data of a DELETED
            // order is still read. A missing order yields null, and a missing key yields
            // GetOrDefault's default.
            var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(orderId);
            return order == null ? null : order.ExternalData.GetOrDefault(key);
        }

        private static IReadOnlyList<CashServer.Services.Data.IDonationType> GetDonationTypesCompatibleWith(IBaseOrderEntity order)
        {
            // Null is rejected through the throw expression. The value true is passed on unchanged
            // to GetAvailableDonationTypes.
            var baseOrder = order ?? throw new ArgumentNullException(nameof(order));
            return baseOrder.GetAvailableDonationTypes(true);
        }

        private static IEnumerable<IProduct> GetActiveProducts()
        {
            // Excludes the two predefined rounding products by id, so they never appear among
            // active products even though they are not deleted.
            return Services.ServerEntities.GetAllNotDeleted<IProduct>(product => product.Id != PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id &&
                product.Id != PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id);
        }

        private static IEnumerable<IProduct> GetInactiveProducts()
        {
            // Filters the full product list by Deleted. Unlike GetActiveProducts it does not
            // exclude the rounding products, so they show up here only if they are themselves
            // deleted.
            return GetAllProducts().Where(product => product.Deleted);
        }

        private static IEnumerable<IProduct> GetAllProducts()
        {
            // Returns deleted and non-deleted products alike, with no id exclusions.
            return Services.ServerEntities.GetAll<IProduct>();
        }

        private static IEnumerable<ISimpleChoiceBinding> GetSimpleModifiers(IProduct product, IClientPriceCategory priceCategory)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            // Keeps only the bindings that Services.Products.IsValid accepts for the given price
            // category. The remaining IsValid arguments are fixed to null, null and false.
            return product.SimpleModifiers.Where(m => Services.Products.IsValid(m, null, priceCategory, null, false));
        }

        private static IEnumerable<IGroupChoiceBinding> GetGroupModifiers(IProduct product, IClientPriceCategory priceCategory)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            // Applies the same IsValid filter as GetSimpleModifiers, this time to the product's
            // group modifiers.
            return product.GroupModifiers.Where(m => Services.Products.IsValid(m, null, priceCategory, null, false));
        }

        private static IEnumerable<ISimpleChoiceBinding> GetCommonSimpleModifiers(IModifierSchema modifierSchema,
            IClientPriceCategory priceCategory)
        {
            if (modifierSchema == null)
                throw new ArgumentNullException(nameof(modifierSchema));
            // Common modifiers are the valid bindings whose IsSplittable is false, and
            // GetSplittableSimpleModifiers takes those where it is true. For example, a schema
            // with three valid bindings, one of them splittable, gives two common and one
            // splittable.
            return modifierSchema.SimpleModifiers.Where(m => !m.IsSplittable &&
                                                             Services.Products.IsValid(m, null, priceCategory, null, false));
        }

        private static IEnumerable<IGroupChoiceBinding> GetCommonGroupModifiers(IModifierSchema modifierSchema,
            IClientPriceCategory priceCategory)
        {
            if (modifierSchema == null)
                throw new ArgumentNullException(nameof(modifierSchema));
            // Same split as GetCommonSimpleModifiers, applied to group bindings: non-splittable
            // ones that pass IsValid.
            return modifierSchema.GroupModifiers.Where(m => !m.IsSplittable &&
                                                            Services.Products.IsValid(m, null, priceCategory, null, false));
        }

        private static IEnumerable<ISimpleChoiceBinding> GetSplittableSimpleModifiers(IModifierSchema modifierSchema,
            IClientPriceCategory priceCategory)
        {
            if (modifierSchema == null)
                throw new ArgumentNullException(nameof(modifierSchema));
            // The complement of GetCommonSimpleModifiers. Together the two return every schema
            // binding that passes IsValid, and each such binding appears in exactly one of them.
            return modifierSchema.SimpleModifiers.Where(m => m.IsSplittable &&
                                                             Services.Products.IsValid(m, null, priceCategory, null, false));
        }

        private static IEnumerable<IGroupChoiceBinding> GetSplittableGroupModifiers(IModifierSchema modifierSchema,
            IClientPriceCategory priceCategory)
        {
            if (modifierSchema == null)
                throw new ArgumentNullException(nameof(modifierSchema));
            // The splittable counterpart of GetCommonGroupModifiers, under the same IsValid
            // filter.
            return modifierSchema.GroupModifiers.Where(m => m.IsSplittable &&
                                                            Services.Products.IsValid(m, null, priceCategory, null, false));
        }

        ITransportSettings IOperationService.GetTransportSettings()
        {
            // Has no extension-point check, so plugins may call it through a notification
            // handler's service as well.
            using (PreventDisposing())
            {
                // The configured transport settings are projected into the API type before the
                // disposal-prevention scope ends.
                return new Data.Projector().CreateFrom(Services.Config.GetTransportSettings());
            }
        }

        /// <summary>
        /// Вызывает операцию ExecuteContinuousOperation.
        /// </summary>
        void IOperationService.ExecuteContinuousOperation(RemotableAction<IOperationService> continuousOperation)
        {
            // The action is checked for null before the extension-point check, so a null argument
            // reports ArgumentNullException on any kind of service.
            if (continuousOperation == null)
                throw new ArgumentNullException(nameof(continuousOperation));

            // Services created for notification event handlers carry a non-Default extension
            // point, and this operation rejects them with InvalidOperationException. The same
            // guard appears in most methods below.
            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException(
                    $"Method “ExecuteContinuousOperation” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                // Writes the plugin name to the debug log before delegating, which lets the call
                // be traced to its plugin.
                Log.DebugFormat("Plugin “{0}” is calling ExecuteContinuousOperation operation", plugin.Name);
                ExecuteContinuousOperation(continuousOperation);
            }
        }

        /// <summary>
        /// Вызывает операцию GetTerminalsGroupPointsOfSale.
        /// </summary>
        IReadOnlyList<IPointOfSale> IOperationService.GetTerminalsGroupPointsOfSale(ITerminalsGroup terminalsGroup)
        {
            if (terminalsGroup == null)
                throw new ArgumentNullException(nameof(terminalsGroup));

            // The API object is resolved to its source before PreventDisposing is entered, so a
            // failed lookup throws outside that scope. This method also skips the extension-point
            // check.
            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                // ToList forces the lazy Select to run inside the PreventDisposing scope.
                // Returning the bare query would project points of sale only after the scope had
                // ended.
                return GetTerminalsGroupPointsOfSale(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        /// <summary>
        /// Вызывает операцию GetCafeSessionByCashRegister.
        /// </summary>
        ICafeSession IOperationService.GetCafeSessionByCashRegister(ICashRegisterInfo cashRegister)
        {
            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException(
                    $"Method “GetCafeSessionByCashRegister” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The cash register is resolved to its source after the null and extension-point
            // checks but before disposal is prevented.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                // The implementation's session is projected into the API type while the scope is
                // still open.
                return new Data.Projector().CreateFrom(GetCafeSessionByCashRegister(cashRegisterSource));
            }
        }

        /// <summary>
        /// Вызывает операцию GetPaymentSystemName.
        /// </summary>
        string IOperationService.GetPaymentSystemName(IPaymentType paymentType)
        {
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException(
                    $"Method “GetPaymentSystemName” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The payment type is resolved to its source entity outside the scope. The
            // implementation then returns only a name string, so no projection is needed.
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                return GetPaymentSystemName(paymentTypeSource);
            }
        }

        /// <summary>
        /// Вызывает операцию SendHrsCardTransactionToServer.
        /// </summary>
        void IOperationService.SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
        {
            // The three text arguments must be non-null. orderId is a Guid value and is passed on
            // without any check.
            if (guestName == null)
                throw new ArgumentNullException(nameof(guestName));
            if (guestId == null)
                throw new ArgumentNullException(nameof(guestId));
            if (roomNumber == null)
                throw new ArgumentNullException(nameof(roomNumber));

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException(
                    $"Method “SendHrsCardTransactionToServer” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                // Everything is forwarded unchanged to the private implementation inside the
                // scope.
                SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);
            }
        }

        /// <summary>
        /// Вызывает операцию GetPastOrder.
        /// </summary>
        IPastOrder IOperationService.GetPastOrder(Guid orderId, int orderNumber)
        {
            // Both parameters are value types, so only the extension-point guard applies.
            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException(
                    $"Method “GetPastOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                // The past order comes from the implementation as is, with no Projector step.
                return GetPastOrder(orderId, orderNumber);
            }
        }

        /// <summary>
        /// Вызывает операцию RegisterBillChequeTaskResolver.
        /// </summary>
        IDisposable IOperationService.RegisterBillChequeTaskResolver(RemotableFunc<IOrder, bool, IPointOfSale> billChequeTaskResolver)
        {
            if (billChequeTaskResolver == null)
                throw new ArgumentNullException(nameof(billChequeTaskResolver));

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException(
                    $"Method “RegisterBillChequeTaskResolver” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterBillChequeTaskResolver operation", plugin.Name);
                // The implementation returns a disposable that undoes the registration.
                var disposable = RegisterBillChequeTaskResolver(billChequeTaskResolver);
                // The same disposable is also handed to plugin.AddResource, so the plugin's
                // resource list holds it as well as the caller.
                plugin.AddResource(disposable);
                // The caller receives a RemotableDisposable wrapping the same registration, so it
                // can be disposed across the remoting boundary.
                return new RemotableDisposable(disposable);
            }
        }
        
        /// <summary>
        /// Вызывает операцию GetLastChangedOrderTerminal.
        /// </summary>
        IHostTerminal IOperationService.GetLastChangedOrderTerminal(IOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException(
                    $"Method “GetLastChangedOrderTerminal” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The API order is resolved to its source before entering the scope. The result is an
            // IHostTerminal already, so it is returned as is.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                return GetLastChangedTerminal(orderSource);
            }
        }

        /// <summary>
        /// Вызывает операцию StartService.
        /// </summary>
        void IOperationService.StartService(ICredentials credentials, IOrder order, IOrderServiceItem service)
        {
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (service == null)
                throw new ArgumentNullException(nameof(service));

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException(
                    $"Method “StartService” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The order source is resolved outside the scope, while the user is resolved inside
            // it. The service item is passed through without any mapping.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                // GetUser throws AuthenticationException if credentials.Id matches no user, in
                // which case StartService is never called.
                var user = GetUser(credentials);
                StartService(user, orderSource, service);
            }
        }

        /// <summary>
        /// Вызывает операцию StopService.
        /// </summary>
        void IOperationService.StopService(ICredentials credentials, IOrder order, IOrderServiceItem service)
        {
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (service == null)
                throw new ArgumentNullException(nameof(service));

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException(
                    $"Method “StopService” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                // Same order as StartService: order source first, then the user inside the scope,
                // then the implementation.
                var user = GetUser(credentials);
                StopService(user, orderSource, service);
            }
        }
        
        /// <summary>
        /// Вызывает операцию GetOrganizationFingerprint.
        /// </summary>
        byte[] IOperationService.GetOrganizationFingerprint()
        {
            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException(
                    $"Method “GetOrganizationFingerprint” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name);
                // The byte array from the implementation is returned to the plugin directly.
                return GetOrganizationFingerprint();
            }
        }

        /// <summary>
        /// Вызывает операцию ChangeKitchenOrderItemsProcessingStatus.
        /// </summary>
        bool IOperationService.ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (cookingItems == null)
                throw new ArgumentNullException(nameof(cookingItems));
            // All three arguments must be non-null. newStatus is an enum and is passed through as
            // it is.
            if (separateModifiers == null)
                throw new ArgumentNullException(nameof(separateModifiers));

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException(
                    $"Method “ChangeKitchenOrderItemsProcessingStatus” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // Only the kitchen order is mapped to its source. The cooking items and separate
            // modifiers reach the implementation in their API form.
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                // The boolean result is the implementation's answer, returned unchanged.
                return ChangeKitchenOrderItemsProcessingStatus(kitchenOrderSource, cookingItems, separateModifiers, newStatus);
            }
        }

        /// <summary>
        /// Вызывает операцию OpenPersonalSession.
        /// </summary>
        bool IOperationService.OpenPersonalSession(ICredentials credentials, IRole role)
        {
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException(
                    $"Method “OpenPersonalSession” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The role is optional. With a null role no source lookup runs and null is forwarded
            // to the implementation.
            var roleSource = role != null ? GetRoleSource(role) : null;
            using (PreventDisposing())
            {
                // The user is resolved from the credentials before the debug log line, so a failed
                // authentication is never logged as a call.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name);
                return OpenPersonalSession(user, roleSource);
            }
        }

        /// <summary>
        /// Вызывает операцию ClosePersonalSession.
        /// </summary>
        bool IOperationService.ClosePersonalSession(ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException(
                    $"Method “ClosePersonalSession” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);
                // The boolean from the implementation is returned unchanged. No role is involved
                // when closing a session.
                return ClosePersonalSession(user);
            }
        }

        /// <summary>
        /// Вызывает операцию GetUserRoles.
        /// </summary>
        IReadOnlyList<IRole> IOperationService.GetUserRoles(IUser user)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException(
                    $"Method “GetUserRoles” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The API user is mapped to its source before the scope. The roles are projected and
            // collected with ToList inside it, so the returned list is already filled.
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                return GetUserRoles(userSource).Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        /// <summary>
        /// Вызывает операцию GetAllergenGroupsByOrderRootItem.
        /// </summary>
        IReadOnlyList<IAllergenGroup> IOperationService.GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem)
        {
            if (orderRootItem == null)
                throw new ArgumentNullException(nameof(orderRootItem));

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException(
                    $"Method “GetAllergenGroupsByOrderRootItem” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // Unlike most operations, the root item is passed to the implementation in its API
            // form, with no source lookup beforehand.
            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                return GetAllergenGroupsByOrderRootItem(orderRootItem).Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        /// <summary>
        /// Вызывает операцию GetAllergenGroupsByProductIds.
        /// </summary>
        IReadOnlyList<IAllergenGroup> IOperationService.GetAllergenGroupsByProductIds(Guid[] productIds)
        {
            if (productIds == null)
                throw new ArgumentNullException(nameof(productIds));

            if (extensionPoint != ExtensionPoints.Default)
            {
                // The message here is a plain string literal, not an interpolated one. The text
                // thrown is the same either way.
                throw new InvalidOperationException(
                    "Method “GetAllergenGroupsByProductIds” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                // The product ids go to the implementation as given. Each resulting allergen group
                // is projected, and ToList fills the list before the scope ends.
                return GetAllergenGroupsByProductIds(productIds).Select(e => projector.CreateFrom(e)).ToList();
            }
        }
    }
}
