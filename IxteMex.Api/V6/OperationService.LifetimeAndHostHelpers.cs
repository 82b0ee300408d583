/*
 * Exposes the plugin-facing operation service for one plugin across a remoting boundary, and backs
 * it with static helpers that read the cash server's configuration, local devices and entities.
 * Most explicit interface methods follow one path: reject null arguments, refuse calls from a
 * service created for a notification extension point, log the calling plugin, then run the private
 * implementation inside a PreventDisposing scope. Where needed, a Projector turns internal
 * entities into API objects. Dispose takes the write lock on the disposingLock that the
 * constructor creates and, for continuous services, releases the collected locks. The helpers
 * reach the server through ServiceFactory.Instance on each call and mostly filter out deleted
 * entities.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMexApiV6::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV6::IxteMex.Api.Data.Device;
using IxteMexApiV6::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV6::IxteMex.Api.Data.Kitchen;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.Data.Print;
using IxteMexApiV6::IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMexApiV6::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V6.Data;
using IxteMex.Api.V6.Data.Organization;
using IDeliverySettings = Brarovo.CashServer.Services.Data.IDeliverySettings;
using ICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using IPaymentType = IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentType;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductGroup = Brarovo.CashServer.Services.Data.IProductGroup;
using IProductTreeEntity = Brarovo.CashServer.Services.Data.IProductTreeEntity;
using IRestaurantSection = Brarovo.CashServer.Services.Data.IRestaurantSection;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using IDeliveryOrderEntity = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;
using PredefinedGuids = Brarovo.Data.PredefinedGuids;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMex.Api.V6.Data.Assortment;
using IPointOfSale = IxteMexApiV6::IxteMex.Api.Data.Organization.IPointOfSale;

namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    using EntityNotFoundException = IxteMexApiV6::IxteMex.Api.Exceptions.EntityNotFoundException;
    using ITransportSettings = IxteMexApiV6::IxteMex.Api.Data.Organization.ITransportSettings;
    using ICafeSession = IxteMexApiV6::IxteMex.Api.Data.Device.ICafeSession;
    using CashRegisterChequeExtensions = IxteMexApiV6::IxteMex.Api.Data.Device.CashRegisterChequeExtensions;
		internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
		{
				#region IOperationService

				/// <summary>
				/// All three inputs and the extension point are checked before the PreventDisposing
				/// scope is entered, so a bad call fails with ArgumentNullException or
				/// InvalidOperationException before the private GetReceiptMarkup overload runs.
				/// </summary>
				Document IOperationService.GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, ICashRegisterInfo cashRegister)
				{
						if (chequeTask == null)
								throw new ArgumentNullException("chequeTask");

						if (chequeExtensions == null)
								throw new ArgumentNullException("chequeExtensions");

						if (cashRegister == null)
								throw new ArgumentNullException("cashRegister");

						// Only the default operation service, created with ExtensionPoints.None,
						// may build receipt markup; a service handed to a notification handler
						// carries another extension point and is refused here.
						if (extensionPoint != ExtensionPoints.None)
								throw new InvalidOperationException(String.Format("Method “GetReceiptMarkup” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

						using (PreventDisposing())
						{
								Log.DebugFormat("Plugin “{0}” is calling GetReceiptMarkup operation", plugin.Name);
								return GetReceiptMarkup(chequeTask, chequeExtensions, cashRegister);
						}
				}

				/// <summary>
				/// cashRegisterId is a value type and is not checked; only the document must be
				/// non-null before the call is passed to the private PrintReceiptCheque.
				/// </summary>
				void IOperationService.PrintReceiptCheque(Guid cashRegisterId, Document document)
				{
						if (document == null)
								throw new ArgumentNullException("document");

						if (extensionPoint != ExtensionPoints.None)
								throw new InvalidOperationException(String.Format("Method “PrintReceiptCheque” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

						using (PreventDisposing())
						{
								Log.DebugFormat("Plugin “{0}” is calling PrintReceiptCheque operation", plugin.Name);
								PrintReceiptCheque(cashRegisterId, document);
						}
				}

				#region Внешние операции.

				/// <summary>
				/// The private RegisterExternalOperation returns a disposable; it is recorded with
				/// the plugin through AddResource and also handed back wrapped in
				/// RemotableDisposable, so the remote caller gets an object it can hold across the
				/// boundary.
				/// </summary>
				System.IDisposable IOperationService.RegisterExternalOperation(string serviceName, string operationName, RemotableFunc<byte[], byte[]> callback)
				{
						if (serviceName == null)
								throw new ArgumentNullException("serviceName");

						if (operationName == null)
								throw new ArgumentNullException("operationName");

						if (callback == null)
								throw new ArgumentNullException("callback");

						if (extensionPoint != ExtensionPoints.None)
								throw new InvalidOperationException(String.Format("Method “RegisterExternalOperation” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

						using (PreventDisposing())
						{
								Log.DebugFormat("Plugin “{0}” is calling RegisterExternalOperation operation", plugin.Name);
								IDisposable internalDisposable = RegisterExternalOperation(serviceName, operationName, callback);
								plugin.AddResource(internalDisposable);
								return new RemotableDisposable(internalDisposable);
						}
				}

				/// <summary>
				/// Sends the request bytes to the operation registered under the given service and
				/// operation names; all three arguments must be non-null, and the reply bytes are
				/// returned directly from the private CallExternalOperation.
				/// </summary>
				byte[] IOperationService.CallExternalOperation(string serviceName, string operationName, byte[] request)
				{
						if (serviceName == null)
								throw new ArgumentNullException("serviceName");

						if (operationName == null)
								throw new ArgumentNullException("operationName");

						if (request == null)
								throw new ArgumentNullException("request");

						if (extensionPoint != ExtensionPoints.None)
								throw new InvalidOperationException(String.Format("Method “CallExternalOperation” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

						using (PreventDisposing())
						{
								Log.DebugFormat("Plugin “{0}” is calling CallExternalOperation operation", plugin.Name);
								return CallExternalOperation(serviceName, operationName, request);
						}
				}

				/// <summary>
				/// Takes no arguments, so only the extension point is checked; unlike the
				/// registration and call wrappers, this one writes no log entry.
				/// </summary>
				IReadOnlyDictionary<string, IReadOnlyList<string>> IOperationService.GetExternalOperations()
				{
						if (extensionPoint != ExtensionPoints.None)
								throw new InvalidOperationException(String.Format("Method “GetExternalOperations” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

						using (PreventDisposing())
						{
								return GetExternalOperations();
						}
				}

				#endregion

				#region Работа с конфигурацией и сущностями.

				/// <summary>
				/// Has no extension point check, so an operation service of any extension point may
				/// read transport settings; the settings from RmsConfig are projected into the API
				/// type on every call.
				/// </summary>
				ITransportSettings IOperationService.GetTransportSettings()
				{
						using (PreventDisposing())
						{
								return new Projector().CreateFrom(Services.RmsConfig.GetTransportSettings());
						}
				}

				/// <summary>
				/// The continuous operation is a remotable callback that receives an
				/// IOperationService; it is passed unchanged to the private
				/// ExecuteContinuousOperation inside the PreventDisposing scope.
				/// </summary>
				void IOperationService.ExecuteContinuousOperation(RemotableAction<IOperationService> continuousOperation)
				{
						if (continuousOperation == null)
								throw new ArgumentNullException("continuousOperation");

						if (extensionPoint != ExtensionPoints.None)
								throw new InvalidOperationException(String.Format("Method “ExecuteContinuousOperation” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

						using (PreventDisposing())
						{
								Log.DebugFormat("Plugin “{0}” is calling ExecuteContinuousOperation operation", plugin.Name);
								ExecuteContinuousOperation(continuousOperation);
						}
				}

				#region Работа с кафе.

				/// <summary>
				/// The API terminals group is resolved to its internal source before the
				/// PreventDisposing scope is entered; like GetTransportSettings, this method runs
				/// for any extension point.
				/// </summary>
				IReadOnlyList<IPointOfSale> IOperationService.GetTerminalsGroupPointsOfSale(ITerminalsGroup terminalsGroup)
				{
						if (terminalsGroup == null)
								throw new ArgumentNullException("terminalsGroup");

						var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

						using (PreventDisposing())
						{
								var projector = new Projector();
								// One Projector converts every internal point of sale, and ToList
								// materialises the result inside the scope rather than returning a
								// lazy sequence that would be enumerated after the scope ends.
								return GetTerminalsGroupPointsOfSale(terminalsGroupSource)
										.Select(e => projector.CreateFrom(e))
										.ToList();
						}
				}

				/// <summary>
				/// The cash register info given by the plugin is mapped back to its internal source
				/// first; the cafe session found for it is then projected into the V6 ICafeSession
				/// type.
				/// </summary>
				ICafeSession IOperationService.GetCafeSessionByCashRegister(ICashRegisterInfo cashRegister)
				{
						if (cashRegister == null)
								throw new ArgumentNullException("cashRegister");

						if (extensionPoint != ExtensionPoints.None)
								throw new InvalidOperationException(String.Format("Method “GetCafeSessionByCashRegister” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

						var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

						using (PreventDisposing())
						{
								return new Projector().CreateFrom(GetCafeSessionByCashRegister(cashRegisterSource));
						}
				}

				#endregion

				#region Работа с платежными системами.

				/// <summary>
				/// Resolves the API payment type to its internal source outside the scope and
				/// returns the name produced by the private overload.
				/// </summary>
				string IOperationService.GetPaymentSystemName(IPaymentType paymentType)
				{
						if (paymentType == null)
								throw new ArgumentNullException("paymentType");

						if (extensionPoint != ExtensionPoints.None)
								throw new InvalidOperationException(String.Format("Method “GetPaymentSystemName” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

						var paymentTypeSource = GetPaymentTypeSource(paymentType);

						using (PreventDisposing())
						{
								return GetPaymentSystemName(paymentTypeSource);
						}
				}

				/// <summary>
				/// orderId is not validated here; the three guest strings must be non-null, while
				/// an empty string passes these checks.
				/// </summary>
				void IOperationService.SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
				{
						if (guestName == null)
								throw new ArgumentNullException("guestName");

						if (guestId == null)
								throw new ArgumentNullException("guestId");

						if (roomNumber == null)
								throw new ArgumentNullException("roomNumber");

						if (extensionPoint != ExtensionPoints.None)
								throw new InvalidOperationException(String.Format("Method “SendHrsCardTransactionToServer” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

						using (PreventDisposing())
						{
								SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);
						}
				}

				#endregion

				#region Работа с заказами.

				/// <summary>
				/// Both identifiers are passed through untouched; how orderId and orderNumber are
				/// used together is decided by the private GetPastOrder.
				/// </summary>
				IPastOrder IOperationService.GetPastOrder(Guid orderId, int orderNumber)
				{
						if (extensionPoint != ExtensionPoints.None)
								throw new InvalidOperationException(String.Format("Method “GetPastOrder” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

						using (PreventDisposing())
						{
								return GetPastOrder(orderId, orderNumber);
						}
				}

				/// <summary>
				/// Follows the same registration pattern as RegisterExternalOperation: the
				/// resolver, which maps an order and a flag to a point of sale, is registered
				/// internally, and its disposable is added to the plugin's resources and returned
				/// wrapped in RemotableDisposable.
				/// </summary>
				IDisposable IOperationService.RegisterBillChequeTaskResolver(RemotableFunc<IOrder, bool, IPointOfSale> billChequeTaskResolver)
				{
						if (billChequeTaskResolver == null)
								throw new ArgumentNullException("billChequeTaskResolver");

						if (extensionPoint != ExtensionPoints.None)
								throw new InvalidOperationException(String.Format("Method “RegisterBillChequeTaskResolver” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

						using (PreventDisposing())
						{
								Log.DebugFormat("Plugin “{0}” is calling RegisterBillChequeTaskResolver operation", plugin.Name);
								IDisposable internalDisposable = RegisterBillChequeTaskResolver(billChequeTaskResolver);
								plugin.AddResource(internalDisposable);
								return new RemotableDisposable(internalDisposable);
						}
				}

				/// <summary>
				/// The order is resolved to its internal source before the scope, and the terminal
				/// comes from the private GetLastChangedTerminal.
				/// </summary>
				IHostTerminal IOperationService.GetLastChangedOrderTerminal(IOrder order)
				{
						if (order == null)
								throw new ArgumentNullException("order");

						if (extensionPoint != ExtensionPoints.None)
								throw new InvalidOperationException(String.Format("Method “GetLastChangedOrderTerminal” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

						var orderSource = GetOrderSource(order);

						using (PreventDisposing())
						{
								return GetLastChangedTerminal(orderSource);
						}
				}

				/// <summary>
				/// The order is resolved outside the scope, but the user behind the credentials is
				/// looked up inside it, with GetUser supplying a SecurityException for the case
				/// where no user matches credentials.Id.
				/// </summary>
				void IOperationService.StartService(ICredentials credentials, IOrder order, IOrderServiceItem service)
				{
						if (credentials == null)
								throw new ArgumentNullException("credentials");

						if (order == null)
								throw new ArgumentNullException("order");

						if (service == null)
								throw new ArgumentNullException("service");

						if (extensionPoint != ExtensionPoints.None)
								throw new InvalidOperationException(String.Format("Method “StartService” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

						var orderSource = GetOrderSource(order);

						using (PreventDisposing())
						{
								var userSource = GetUser(credentials);
								StartService(userSource, orderSource, service);
						}
				}

				/// <summary>
				/// Mirrors StartService with the same argument checks and lookup order, ending in
				/// the private StopService.
				/// </summary>
				void IOperationService.StopService(ICredentials credentials, IOrder order, IOrderServiceItem service)
				{
						if (credentials == null)
								throw new ArgumentNullException("credentials");

						if (order == null)
								throw new ArgumentNullException("order");

						if (service == null)
								throw new ArgumentNullException("service");

						if (extensionPoint != ExtensionPoints.None)
								throw new InvalidOperationException(String.Format("Method “StopService” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

						var orderSource = GetOrderSource(order);

						using (PreventDisposing())
						{
								var userSource = GetUser(credentials);
								StopService(userSource, orderSource, service);
						}
				}

				#endregion

				/// <summary>
				/// Returns the fingerprint bytes produced by the private
				/// GetOrganizationFingerprint; only the default operation service may ask for them.
				/// </summary>
				byte[] IOperationService.GetOrganizationFingerprint()
				{
						if (extensionPoint != ExtensionPoints.None)
								throw new InvalidOperationException(String.Format("Method “GetOrganizationFingerprint” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

						using (PreventDisposing())
						{
								Log.DebugFormat("Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name);
								return GetOrganizationFingerprint();
						}
				}

				#endregion

				#endregion

				/// <summary>
				/// Resolved from the dependency injection container on every access rather than
				/// cached in a field.
				/// </summary>
				private static IMainThreadDispatcher MainThreadDispatcher => DiHelper.Container.Resolve<IMainThreadDispatcher>();

				#region Конструктор и деструктор.

				/// <summary>
				/// plugin and lockedObjectsToken must be non-null; extensionPoint decides which
				/// interface methods are allowed, since most of them refuse any value other than
				/// ExtensionPoints.None.
				/// </summary>
				public OperationService(IPluginHost plugin, ExtensionPoints extensionPoint, ILockedObjectsToken lockedObjectsToken, bool isContinuous = false)
				{
						// These two fields are set before the argument checks; the lock uses
						// SupportsRecursion, so a thread that already holds it may acquire it
						// again without a LockRecursionException.
						editSessionCounter = int.MinValue;
						disposingLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

						if (plugin == null)
								throw new ArgumentNullException("plugin");

						if (lockedObjectsToken == null)
								throw new ArgumentNullException("lockedObjectsToken");

						this.plugin = plugin;
						this.extensionPoint = extensionPoint;
						this.lockedObjectsToken = lockedObjectsToken;
						// Only a continuous service gets a CompositeDisposable for its locks; for
						// other services the field stays null, and Dispose skips it through the
						// null-conditional call.
						if (isContinuous)
								continuousLocks = new CompositeDisposable();
				}

				#endregion

				#region IDisposable

				/// <summary>
				/// Holds the write lock of disposingLock while releasing the continuous locks and
				/// setting disposed, so no other holder of that lock sees one step without the
				/// other; a second call disposes the CompositeDisposable again, which Rx treats as
				/// a no-op.
				/// </summary>
				public void Dispose()
				{
						using (disposingLock.GetWriteLock())
						{
								continuousLocks?.Dispose();
								disposed = true;
						}
				}

				#endregion

				/// <summary>
				/// Every static helper below reaches the server through this property, which reads
				/// ServiceFactory.Instance on each use.
				/// </summary>
				private static IServiceFactory Services => ServiceFactory.Instance;

				private ICredentials AuthenticateByPin(String pin)
				{
						// A failed PIN check is turned into a SecurityException that carries the message from
						// the authentication layer (as V7's).
						return (ICredentials)plugin.Authentication.AuthenticateByPin(pin,
								message => new System.Security.SecurityException("Failed authentication. Message: " + message));
				}

				private IUser GetUser(ICredentials credentials)
				{
					// The lookup uses credentials.Id only, and the lambda supplies the
					// SecurityException for an unknown user; the callers in this file check
					// credentials for null before calling.
					return plugin.Authentication.GetUser(credentials.Id, () => new System.Security.SecurityException("User not found"));
				}

				// Работа с заведением.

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
						// The host terminal takes its id and friendly name from the local
						// terminal; SingleInstancePluginsCompatible is true only when
						// Services.MainCash reports this terminal as the main cash.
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

				// Работа с заведением.

				private static IDeliverySettings GetDeliverySettings()
				{
						return Services.Config.DeliverySettings;
				}

				// Работа с корзинами.

				private static IEnumerable<IRestaurantSection> GetCurrentGroupSections()
				{
						// Sections flagged Deleted are filtered out, although they remain in the
						// group's RestaurantSections list.
						return Services.Config.Group.Current.RestaurantSections.Where(rs => !rs.Deleted);
				}

				// Работа с заказами.

				private static IEnumerable<IDeliveryOrderEntity> GetUpdatedDeliveryOrders(int revisionFrom)
				{
						// The revision test is strict: with revisionFrom 10, an order at revision
						// 10 is skipped and one at 11 is returned, so passing the last revision
						// already seen yields only later changes; orders must also pass
						// IsOrderStatusValid(false).
						return Services.FrontEntities.GetAll<IDeliveryOrderEntity>(order => order.SyncRevision > revisionFrom && order.IsOrderStatusValid(false));
				}

				private static IEnumerable<IBaseOrderEntity> GetOrders()
				{
						// Every order entity is returned except those whose status is DELETED.
						return Services.FrontEntities.GetAll<IBaseOrderEntity>(order => order.Status != OrderStatus.DELETED);
				}

				// Работа с сущностями.

				private static IBaseOrderEntity TryGetOrderById(Guid id)
				{
						// A deleted order is treated the same as a missing one and yields null.
						var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(id);
						return order != null && order.Status != OrderStatus.DELETED ? order : null;
				}

				private IBaseOrderEntity GetOrderById(Guid id)
				{
						// Turns the null from TryGetOrderById into an EntityNotFoundException
						// naming the id and IBaseOrderEntity, so deleted orders are reported as
						// not found too.
						var order = TryGetOrderById(id);
						if (order == null)
								throw new EntityNotFoundException(id, typeof(IBaseOrderEntity));

						return order;
				}

				// Работа с внешними данными.

				private static string TryGetOrderExternalDataByKey(Guid orderId, string key)
				{
						// Unlike TryGetOrderById, this lookup does not skip deleted orders; it
						// returns null when the order is missing or has no entry under key, and
						// otherwise returns the entry's Data string.
						if (key == null)
								throw new ArgumentNullException("key");

						var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(orderId);
						return order?.ExternalData.GetOrDefault(key)?.Data;
				}

				// Получение вспомогательных данных.

				private static IReadOnlyList<IDonationType> GetDonationTypesCompatibleWith(IBaseOrderEntity order)
				{
						// The order must be non-null; the list comes from the order's
						// GetAvailableDonationTypes with true as its only argument.
						if (order == null)
								throw new ArgumentNullException("order");

						return order.GetAvailableDonationTypes(true);
				}

				// Работа с ассортиментом.

				private static IEnumerable<IProduct> GetActiveProducts()
				{
						// Excludes deleted products and the two predefined rounding products, so
						// neither rounding product ever appears among the active products.
						return Services.ServerEntities.GetAllNotDeleted<IProduct>(product => product.Id != PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id && product.Id != PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id);
				}

				private static IEnumerable<IProduct> GetInactiveProducts()
				{
						// Built from the full product list, so inactive here means Deleted; a
						// non-deleted rounding product therefore appears neither in
						// GetActiveProducts nor in this list.
						return GetAllProducts().Where(product => product.Deleted);
				}

				private static IEnumerable<IProduct> GetAllProducts()
				{
						return Services.ServerEntities.GetAll<IProduct>();
				}

				private static HierarchicalMenu GetHierarchicalMenu()
				{
						// One Projector is shared for all groups and products of the menu.
						var projector = new Projector();

						var hierarchicalMenu = new HierarchicalMenu();
						// Only root groups, those with no Parent, are taken, ordered by Position
						// with Name breaking ties; for example, groups at positions 1, 1 and 0
						// named B, A and C come out as C, A, B.
						hierarchicalMenu.ProductGroups = Services.ServerEntities.GetAllNotDeleted<IProductGroup>()
										.Where(productGroup => productGroup.Parent == null)
										.OrderBy(productGroup => productGroup.Position)
										.ThenBy(productGroup => productGroup.Name)
										.Select(projector.CreateFrom)
										.ToList();

						// Root products use the same ordering but come from GetActiveProducts, so
						// deleted and rounding products are left out.
						hierarchicalMenu.Products = GetActiveProducts()
										.Where(product => product.Parent == null)
										.OrderBy(product => product.Position)
										.ThenBy(product => product.Name)
										.Select(projector.CreateFrom)
										.ToList();

						return hierarchicalMenu;
				}

				// Работа с нестандартными блюдами.

				private IReadOnlyList<IQuickMenuPage> GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek)
				{
						// The section must be non-null; a section with no fast menu gets an empty
						// page list instead of null.
						if (restaurantSection == null)
								throw new ArgumentNullException("restaurantSection");

						var fastMenu = Services.Orders.GetFastMenuQuickLabels(restaurantSection);
						if (fastMenu == null)
								return Array.Empty<IQuickMenuPage>();

						var projector = new Projector();
						// Labels for the requested day are taken once, and page names are then
						// paired with day label sets by index, so PageNames[1] is built from
						// dayLabels[1]; dayLabels needs an entry for every page name.
						var dayLabels = fastMenu.Labels[dayOfWeek];
						return fastMenu.PageNames.Select((pageName, index) => CreateQuickMenuPage(pageName, dayLabels[index], projector)).ToList();
				}

				private static IQuickMenuPage CreateQuickMenuPage(string pageName, IReadOnlyCollection<ILabel> labels, Projector projector)
				{
						if (pageName == null)
								throw new ArgumentNullException("pageName");

						if (labels == null)
								throw new ArgumentNullException("labels");

						if (projector == null)
								throw new ArgumentNullException("projector");

						// Each page is a fixed grid of 8 rows and 3 columns; a label's RowIndex
						// must be 0 to 7 and its ColumnIndex 0 to 2, otherwise the array access
						// throws IndexOutOfRangeException.
						var i = new IQuickMenuItem[8, 3];
						foreach (var l in labels)
						{
								// A label whose entity is missing or deleted leaves its cell null;
								// when two labels target the same cell, the later one stays in the
								// array.
								var productTreeEntity = Services.ServerEntities.TryGet<IProductTreeEntity>(l.ProductId);
								// Any entity that is not an IProduct is cast to IProductGroup and
								// shown as a group item.
								if (productTreeEntity != null && !productTreeEntity.Deleted)
										i[l.RowIndex, l.ColumnIndex] = productTreeEntity is IProduct ? new QuickMenuProductItem { Product = projector.CreateFrom((IProduct)productTreeEntity) } : new QuickMenuProductGroupItem { ProductGroup = projector.CreateFrom((IProductGroup)productTreeEntity) };
						}

						return new QuickMenuPage { Name = pageName, Items = i };
				}

				private static byte[] GetProductMenuImage(IProductTreeEntity product)
				{
					// A product with no image id returns null without querying the image store.
					var imageId = product.ImageId;
					if (imageId == null)
							return null;
					
					// A missing image source also yields null; otherwise the bytes come from
					// imageSource.ToArray().
					var imageSource = Services.SavedImages.TryGetImageSource(imageId.Value);
					
					return imageSource == null ? null : imageSource.ToArray();
				}
		}
}
