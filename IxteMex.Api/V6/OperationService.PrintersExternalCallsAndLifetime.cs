extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.Data.Security;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV6::IxteMex.Api.Data.Print;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Payments;
using IxteMexApiV6::IxteMex.Api.Data.Brd;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Framework.Common;
using IxteMex.Api;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMex.Api.Licensing;
using IxteMex.Api.Print;
using IxteMex.Api.V6.Data;
using IxteMex.Api.V6.Data.Assortment;
using IxteMex.Api.V6.Data.Brd;
using IxteMexApiV6::IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.V6.Data.Organization;
using IxteMex.Api.V6.Data.Organization.Sections;
using IxteMex.Api.V6.Data.Orders;
using IxteMex.Api.V6.Data.Payments;
using IxteMex.Api.V6.Data.Print;
using IxteMex.Api.V6.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.RemotingHelpers;
using CashData = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    using LicenseRestrictionException = IxteMexApiV6::IxteMex.Api.Exceptions.LicenseRestrictionException;
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        // NOTE: Don't forget to update documentation for new methods in the class
        //       DocumentationBuilder.ApiDocs.FrontPluginApi.V6.OperationService

        #region supplementary

        // a repeat: the built copy stands in OperationService.LifetimeAndHostHelpers.cs
#if REPEAT_OF_OperationService_6
        private static IServiceFactory Services
        { get { return ServiceFactory.Instance; } }
#endif

        #endregion
        
        #region IDiscountCardOperations methods

        IDiscountCard IOperationService.CreateOrUpdateDiscountCard(string cardNumber, string ownerName, IPriceCategory priceCategory, IDiscountType cardDiscountType)
        {
            if (cardNumber == null)
                throw new ArgumentNullException("cardNumber");
            if (ownerName == null)
                throw new ArgumentNullException("ownerName");
            // Argument and extension-point checks run before any unwrapping, so a refused call
            // does not touch cash entities.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(String.Format("Method “CreateOrUpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service."));
            
            // unwrap operation service entities to cash entities
            var priceCategorySource = (priceCategory == null) ? null : GetPriceCategorySource(priceCategory);
            var cardDiscountTypeSource = (cardDiscountType == null) ? null : GetDiscountTypeSource(cardDiscountType);

            // Unwrapping happens before the guard is taken. The cash operation and the result
            // projection both run inside it.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CreateOrUpdateDiscountCard operation", plugin.Name);

                // wrap cash entities to operation service entities
                return new Projector().CreateFrom(CreateOrUpdateDiscountCard(cardNumber, ownerName, priceCategorySource, cardDiscountTypeSource));
            }
        }

        #endregion

        #region IOperationOperations methods

        // a repeat: the built copy stands in OperationService.OrdersCafeSessionsAndPrinters.cs
#if REPEAT_OF_OperationService_5
        bool IOperationService.AddClientToOrder(ICredentials credentials, IOrder order, IClient client)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            if (client == null)
                throw new ArgumentNullException("client");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(String.Format("Method “AddClientToOrder” cannot be called using operation service of notification event handler, use default operation service."));

            // unwrap operation service entities to cash entities
            var orderSource = GetOrderSource(order);
            var clientSource = GetClientSource(client);
            
            using (PreventDisposing())
            {
                // Credentials are turned into a user inside the guard, so authentication happens
                // only after all argument checks have passed.
                var user = authentication.Value.GetUser(credentials);                
                Log.DebugFormat("Plugin “{0}” is calling AddClientToOrder operation", plugin.Name);

                return AddClientToOrder(user, orderSource, clientSource);
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.OrdersCafeSessionsAndPrinters.cs
#if REPEAT_OF_OperationService_5
        bool IOperationService.RemoveOrderClient(ICredentials credentials, IOrder order, IClient client)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            if (client == null)
                throw new ArgumentNullException("client");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(String.Format("Method “RemoveOrderClient” cannot be called using operation service of notification event handler, use default operation service."));

            // unwrap operation service entities to cash entities
            var orderSource = GetOrderSource(order);
            var clientSource = GetClientSource(client);
            
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling RemoveOrderClient operation", plugin.Name);

                return RemoveOrderClient(user, orderSource, clientSource);
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.OrdersCafeSessionsAndPrinters.cs
#if REPEAT_OF_OperationService_5
        /// <summary>
        /// No extension-point check, so a notification handler's service may also list payment
        /// types.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationService.GetActivePaymentTypes(IExternalPaymentProcessor processor)
        {
            if (processor == null)
                throw new ArgumentNullException("processor");
            
            using (PreventDisposing())
            {
                var projector = new Projector();
                // ToList runs the query while the disposal guard is held. A lazy sequence would
                // only be enumerated after the guard is released.
                return GetActivePaymentTypes(processor).Select(e => projector.CreateFrom(e)).ToList();
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.OrdersCafeSessionsAndPrinters.cs
#if REPEAT_OF_OperationService_5
        /// <summary>
        /// Only the order is unwrapped to a cash entity. The discount item is passed on unchanged.
        /// </summary>
        ISelectiveDiscountItemSettings IOperationService.GetSelectiveDiscountItemSettings(IOrder Order, IDiscountItem DiscountItem)
        {
            if (Order == null)
                throw new ArgumentNullException("Order");
            if (DiscountItem == null)
                throw new ArgumentNullException("DiscountItem");

            // unwrap operation service entities to cash entities
            var orderSource = GetOrderSource(Order);

            using (PreventDisposing())
            {
                // This method has no extension-point check, so notification handlers may call it.
                return GetSelectiveDiscountItemSettings(orderSource, DiscountItem);
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.OrdersCafeSessionsAndPrinters.cs
#if REPEAT_OF_OperationService_5
        IReadOnlyList<IAppliedDiscountItem> IOperationService.GetOrderAppliedDiscounts(IOrder Order)
        {
            if (Order == null)
                throw new ArgumentNullException("Order");

            // unwrap operation service entities to cash entities
            var orderSource = GetOrderSource(Order);

            using (PreventDisposing())
            {
                var projector = new Projector();
                // Materialized inside the guard for the same reason as GetActivePaymentTypes.
                return GetOrderAppliedDiscounts(orderSource).Select(e => projector.CreateFrom(e)).ToList();
            }
        }
#endif
        
        // a repeat: the built copy stands in OperationService.OrdersCafeSessionsAndPrinters.cs
#if REPEAT_OF_OperationService_5
        IClient IOperationService.TryGetClientByPhone(string phone)
        {
            if (phone == null)
                throw new ArgumentNullException("phone");

            using (PreventDisposing())
            {
                // wrap cash entities to operation service entities
                return new Projector().CreateFrom(TryGetClientByPhone(phone));
            }
        }
#endif

        void IOperationService.ProcessExternalPrepay(ICredentials credentials, IOrder order, IPaymentItem paymentItem)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            if (paymentItem == null)
                throw new ArgumentNullException("paymentItem");

            // Bit test on the licence flags: the call is refused unless the PaymentExecuting bit
            // is set for this plugin. Unlike the methods around it, there is no extension-point
            // check, so a notification handler's service may call this.
            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException("Method “ProcessExternalPrepay” isn't licensed.");
            }
            
            // unwrap operation service entities to cash entities
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ProcessExternalPrepay operation", plugin.Name);

                // The payment item is passed on without unwrapping, unlike the order.
                ProcessExternalPrepay(user, orderSource, paymentItem);
            }
        }

        // a repeat: the built copy stands in OperationService.OrdersCafeSessionsAndPrinters.cs
#if REPEAT_OF_OperationService_5
        void IOperationService.DeleteOrderAndHideItemsFromOlap(ICredentials credentials, IOrder order)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(String.Format("Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service."));

            // unwrap operation service entities to cash entities
            var orderSource = GetOrderSource(order);
            
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name);

                DeleteOrderAndHideItemsFromOlap(user, orderSource);
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.OrdersCafeSessionsAndPrinters.cs
#if REPEAT_OF_OperationService_5
        void IOperationService.CancelNewDeliveryAndHideItemsFromOlap(ICredentials credentials, IDeliveryOrder delivery, IDeliveryCancelCause cancelCause)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (delivery == null)
                throw new ArgumentNullException("delivery");
            if (cancelCause == null)
                throw new ArgumentNullException("cancelCause");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(String.Format("Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service."));

            // unwrap operation service entities to cash entities
            var deliverySource = GetDeliveryOrderSource(delivery);
            // The delivery and cancel cause are both unwrapped before the guard. A failed lookup
            // stops the call before anything is logged or changed.
            var deliveryCancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);
            
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name);

                CancelNewDeliveryAndHideItemsFromOlap(user, deliverySource, deliveryCancelCauseSource);
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.OrdersCafeSessionsAndPrinters.cs
#if REPEAT_OF_OperationService_5
        void IOperationService.OpenCafeSession(ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            // The licence check comes before the extension-point check. An unlicensed plugin
            // therefore gets LicenseRestrictionException even when it calls through a handler's
            // service.
            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException("Method “OpenCafeSession” isn't licensed.");
            }
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(String.Format("Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service."));
            
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);

                OpenCafeSession(user);
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.OrdersCafeSessionsAndPrinters.cs
#if REPEAT_OF_OperationService_5
        void IOperationService.CloseCafeSession(ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            // Same order of checks as OpenCafeSession: licence first, then extension point.
            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException("Method “CloseCafeSession” isn't licensed.");
            }            
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(String.Format("Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service."));

            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);

                CloseCafeSession(user);
            }
        }
#endif

        #endregion

        #region IPrinterOperations methods

        // a repeat: the built copy stands in OperationService.OrdersCafeSessionsAndPrinters.cs
#if REPEAT_OF_OperationService_5
        IPrinterRef IOperationService.TryGetBillPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(String.Format("Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service."));

            CashData.IRestaurantSection sectionSource;
            // A null section is allowed and passed on as null, not rejected. What the printer
            // service does with a missing section is left to it.
            if (section != null)
            {
                sectionSource = GetRestaurantSectionSource(section);
            }
            else
            {
                sectionSource = null;
            }

            using (PreventDisposing())
            {
                // wrap cash entities to operation service entities
                return new Projector().CreateFrom(PrinterService.TryGetBillPrinter(sectionSource, checkIsConfigured));
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.OrdersCafeSessionsAndPrinters.cs
#if REPEAT_OF_OperationService_5
        IPrinterRef IOperationService.TryGetDocumentPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(String.Format("Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, use default operation service."));

            CashData.IRestaurantSection sectionSource;
            if (section != null)
            {
                sectionSource = GetRestaurantSectionSource(section);
            }
            else
            {
                sectionSource = null;
            }

            using (PreventDisposing())
            {
                // wrap cash entities to operation service entities
                return new Projector().CreateFrom(PrinterService.TryGetDocumentPrinter(sectionSource, checkIsConfigured));
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.OrdersCafeSessionsAndPrinters.cs
#if REPEAT_OF_OperationService_5
        IPrinterRef IOperationService.TryGetStickerPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(String.Format("Method “TryGetStickerPrinter” cannot be called using operation service of notification event handler, use default operation service."));

            CashData.IRestaurantSection sectionSource;
            if (section != null)
            {
                sectionSource = GetRestaurantSectionSource(section);
            }
            else
            {
                sectionSource = null;
            }

            using (PreventDisposing())
            {
                // wrap cash entities to operation service entities
                return new Projector().CreateFrom(PrinterService.TryGetStickerPrinter(sectionSource, checkIsConfigured));
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.OrdersCafeSessionsAndPrinters.cs
#if REPEAT_OF_OperationService_5
        IPrinterRef IOperationService.TryGetReceiptChequePrinter(bool checkIsConfigured)
        {
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(String.Format("Method “TryGetReceiptChequePrinter” cannot be called using operation service of notification event handler, use default operation service."));

            using (PreventDisposing())
            {
                // wrap cash entities to operation service entities
                return new Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter(checkIsConfigured));
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.OrdersCafeSessionsAndPrinters.cs
#if REPEAT_OF_OperationService_5
        IPrinterRef IOperationService.GetReportPrinter()
        {
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(String.Format("Method “GetReportPrinter” cannot be called using operation service of notification event handler, use default operation service."));

            using (PreventDisposing())
            {
                // wrap cash entities to operation service entities
                return new Projector().CreateFrom(PrinterService.GetReportPrinter());
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.OrdersCafeSessionsAndPrinters.cs
#if REPEAT_OF_OperationService_5
        bool IOperationService.Print(IPrinterRef printer, Document document)
        {
            if (printer == null)
                throw new ArgumentNullException("printer");
            if (document == null)
                throw new ArgumentNullException("document");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(String.Format("Method “Print” cannot be called using operation service of notification event handler, use default operation service."));

            // The printer reference is unwrapped before the guard, like the entities in other
            // methods.
            var printerSource = GetPrinterRefSource(printer);
            
            using (PreventDisposing())
            {
                // The explicit cast turns the document into the XElement form the printer service
                // takes.
                return PrinterService.Print(printerSource, (XElement)document);
            }
        }
#endif

        #endregion

        #region IExternalCallsOperations methods

        // a repeat: the built copy stands in OperationService.LifetimeAndHostHelpers.cs
#if REPEAT_OF_OperationService_6
        IDisposable IOperationService.RegisterExternalOperation(string serviceName, string operationName, RemotableFunc<byte[], byte[]> callback)
        {
            if (serviceName == null)
                throw new ArgumentNullException("serviceName");
            if (operationName == null)
                throw new ArgumentNullException("operationName");
            if (callback == null)
                throw new ArgumentNullException("callback");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(String.Format("Method “RegisterExternalOperation” cannot be called using operation service of notification event handler, use default operation service."));

            using (PreventDisposing())
            {
                // The plugin host keeps the registration as its own resource, so it is also
                // tracked with the plugin's resources. The caller gets a remotable wrapper around
                // the same disposable.
                var disposable = RegisterExternalOperation(serviceName, operationName, callback);
                plugin.AddResource(disposable);
                // The wrapper lets a plugin in another domain release the registration through
                // remoting.
                return new RemotableDisposable(disposable);
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.LifetimeAndHostHelpers.cs
#if REPEAT_OF_OperationService_6
        byte[] IOperationService.CallExternalOperation(string serviceName, string operationName, byte[] request)
        {
            if (serviceName == null)
                throw new ArgumentNullException("serviceName");
            if (operationName == null)
                throw new ArgumentNullException("operationName");
            if (request == null)
                throw new ArgumentNullException("request");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(String.Format("Method “CallExternalOperation” cannot be called using operation service of notification event handler, use default operation service."));

            using (PreventDisposing())
            {
                // Request and response are raw bytes. This service checks only that the request is
                // not null and leaves its format to the registered callback.
                return CallExternalOperation(serviceName, operationName, request);
            }
        }
#endif

        // a repeat: the built copy stands in OperationService.LifetimeAndHostHelpers.cs
#if REPEAT_OF_OperationService_6
        IReadOnlyDictionary<string, IReadOnlyList<string>> IOperationService.GetExternalOperations()
        {
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(String.Format("Method “GetExternalOperations” cannot be called using operation service of notification event handler, use default operation service."));

            using (PreventDisposing())
            {
                return GetExternalOperations();
            }
        }
#endif

        #endregion

        #region Settings

        // a repeat: the built copy stands in OperationService.LifetimeAndHostHelpers.cs
#if REPEAT_OF_OperationService_6
        /// <summary>
        /// This settings read has no extension-point check, so any operation service may call it.
        /// </summary>
        ITransportSettings IOperationService.GetTransportSettings()
        {
            using (PreventDisposing())
            {
                return new Projector().CreateFrom(Services.Config.GetTransportSettings());
            }
        }
#endif

        #endregion

        #region Lifetime

        /// <summary>
        /// Created on first use, so the authentication service exists only if an operation that
        /// takes credentials is called.
        /// </summary>
        private readonly LazyObject<AuthenticationService> authentication = new LazyObject<AuthenticationService>(() => new AuthenticationService());
        /// <summary>
        /// Not read anywhere in this part of the class. It starts at int.MinValue, so counting up
        /// from it covers the whole int range before it wraps.
        /// </summary>
        private int editSessionCounter = int.MinValue;
        /// <summary>
        /// Recursion is allowed so a thread that already holds this lock can take it again, for
        /// example when one guarded operation calls another.
        /// </summary>
        private readonly ReaderWriterLockSlim disposingLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        /// <summary>
        /// An extensionPoint of ExtensionPoints.None marks the default operation service. Any other
        /// value marks the service given to a notification handler, and most state-changing methods
        /// below refuse that service.
        /// </summary>
        public OperationService(IPluginHost plugin, ExtensionPoints extensionPoint, ILockedObjectsToken lockedObjectsToken)
        {
            if (plugin == null)
                throw new ArgumentNullException("plugin");
            if (lockedObjectsToken == null)
                throw new ArgumentNullException("lockedObjectsToken");

            this.plugin = plugin;
            this.extensionPoint = extensionPoint;
            this.lockedObjectsToken = lockedObjectsToken;
        }

        // a repeat: the built copy stands in OperationService.ServicesAndPastOrders.cs
#if REPEAT_OF_OperationService_11
        /// <summary>
        /// Takes the write lock, so setting the flag waits until no thread holds this lock in read
        /// or write mode. Once it is set, later operations can see that the service is disposed.
        /// </summary>
        public void Dispose()
        {
            using (disposingLock.GetWriteLock())
            {
                disposed = true;
            }
        }
#endif

        #endregion

        #region Cash entities access

        // a repeat: the built copy stands in OperationService.LifetimeAndHostHelpers.cs
#if REPEAT_OF_OperationService_6
        private static IEnumerable<CashData.IPointOfSale> GetCurrentTerminalPointsOfSale()
        {
            // Returns the points of sale assigned to this local terminal, not all points of sale
            // in the group.
            return Services.LocalDevices.GetLocalTerminalAssignedPointsOfSale();
        }
#endif

        // a repeat: the built copy stands in OperationService.LifetimeAndHostHelpers.cs
#if REPEAT_OF_OperationService_6
        private static Guid GetAgentId()
        {
            return Services.Config.CashServerConfig.AgentId;
        }
#endif

        // a repeat: the built copy stands in OperationService.LifetimeAndHostHelpers.cs
#if REPEAT_OF_OperationService_6
        private static CashData.IGroup GetCurrentGroup()
        {
            return Services.Config.Group.Current;
        }
#endif

        // a repeat: the built copy stands in OperationService.LifetimeAndHostHelpers.cs
#if REPEAT_OF_OperationService_6
        private static IHostTerminal GetHostTerminal()
        {
            // Single-instance plugins are reported as compatible only when this terminal is the
            // main cash.
            return new HostTerminal { SingleInstancePluginsCompatible = Services.MainCash.IsMainCash };
        }
#endif

        // a repeat: the built copy stands in OperationService.LifetimeAndHostHelpers.cs
#if REPEAT_OF_OperationService_6
        private static CashData.IFrontCorporatedProperties GetCurrentRestaurant()
        {
            return Services.Config.CorporatedProps;
        }
#endif

        // a repeat: the built copy stands in OperationService.LifetimeAndHostHelpers.cs
#if REPEAT_OF_OperationService_6
        private static CashData.IDeliverySettings GetDeliverySettings()
        {
            return Services.Config.DeliverySettings;
        }
#endif

        private static IEnumerable<CashData.IRestaurantSection> GetSections()
        {
            // Reads sections from the current group each time it is called. The result is not
            // cached here.
            return Services.Config.Group.Current.RestaurantSections;
        }

        // a repeat: the built copy stands in OperationService.LifetimeAndHostHelpers.cs
#if REPEAT_OF_OperationService_6
        private static IEnumerable<CashData.Orders.IBaseOrderEntity> GetOrders()
        {
            // Document entities and deleted orders are left out. TryGetOrderById applies the same
            // rule, so an order hidden here is also not found by id.
            return Services.FrontEntities.GetAll<CashData.Orders.IBaseOrderEntity>()
                .Where(order => !(order is CashData.Documents.IDocument))
                .Where(order => order.Status != CashData.OrderStatus.Deleted);
        }
#endif

        // a repeat: the built copy stands in OperationService.LifetimeAndHostHelpers.cs
#if REPEAT_OF_OperationService_6
        private static CashData.Orders.IBaseOrderEntity TryGetOrderById(Guid id)
        {
            var order = Services.FrontEntities.TryGet<CashData.Orders.IBaseOrderEntity>(id);
            // Documents and deleted orders count as not found, which matches the filter in
            // GetOrders.
            if (order != null && !(order is CashData.Documents.IDocument) && order.Status != CashData.OrderStatus.Deleted)
                return order;
            return null;
        }
#endif

        // a repeat: the built copy stands in OperationService.LifetimeAndHostHelpers.cs
#if REPEAT_OF_OperationService_6
        private CashData.Orders.IBaseOrderEntity GetOrderById(Guid id)
        {
            var order = TryGetOrderById(id);
            // Same lookup as TryGetOrderById, but a missing, deleted or document entity becomes an
            // EntityNotFoundException instead of null.
            if (order == null)
                throw new EntityNotFoundException(id, typeof(CashData.Orders.IBaseOrderEntity));
            return order;
        }
#endif

        // a repeat: the built copy stands in OperationService.LifetimeAndHostHelpers.cs
#if REPEAT_OF_OperationService_6
        private static string TryGetOrderExternalDataByKey(Guid orderId, string key)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            // Unlike TryGetOrderById, this lookup does not filter out deleted orders or documents,
            // so it can read external data from either.
            var order = Services.FrontEntities.TryGet<CashData.Orders.IBaseOrderEntity>(orderId);
            if (order == null)
                return null;

            string value;
            // TryGetValue leaves value null when the key is absent, so a missing key and a missing
            // order both return null.
            order.ExternalData.TryGetValue(key, out value);
            return value;
        }
#endif

        // a repeat: the built copy stands in OperationService.LifetimeAndHostHelpers.cs
#if REPEAT_OF_OperationService_6
        private static IEnumerable<CashData.IProduct> GetActiveProducts()
        {
            return Services.ServerEntities.GetAllNotDeleted<CashData.IProduct>();
        }
#endif

        // a repeat: the built copy stands in OperationService.LifetimeAndHostHelpers.cs
#if REPEAT_OF_OperationService_6
        private static IEnumerable<CashData.IProduct> GetInactiveProducts()
        {
            // "Inactive" here means only products with the Deleted flag set, taken from the full
            // set.
            return GetAllProducts().Where(product => product.Deleted);
        }
#endif

        // a repeat: the built copy stands in OperationService.LifetimeAndHostHelpers.cs
#if REPEAT_OF_OperationService_6
        private static IEnumerable<CashData.IProduct> GetAllProducts()
        {
            return Services.ServerEntities.GetAll<CashData.IProduct>();
        }
#endif

        // a repeat: the built copy stands in OperationService.LifetimeAndHostHelpers.cs
#if REPEAT_OF_OperationService_6
        private static HierarchicalMenu GetHierarchicalMenu()
        {
            var projector = new Projector();
            // Only root-level groups and products are listed, those whose Parent is null. Position
            // sets the order and Name breaks ties; for example, two groups at Position 1 are
            // sorted by name.
            return new HierarchicalMenu
            {
                ProductGroups = Services.ServerEntities.GetAllNotDeleted<CashData.IProductGroup>()
                    .Where(productGroup => productGroup.Parent == null)
                    .OrderBy(productGroup => productGroup.Position)
                    .ThenBy(productGroup => productGroup.Name)
                    .Select(productGroup => projector.CreateFrom(productGroup))
                    .ToList(),
                Products = GetActiveProducts()
                    .Where(product => product.Parent == null)
                    .OrderBy(product => product.Position)
                    .ThenBy(product => product.Name)
                    .Select(product => projector.CreateFrom(product))
                    .ToList()
            };
        }
#endif

        #endregion
    }
}
