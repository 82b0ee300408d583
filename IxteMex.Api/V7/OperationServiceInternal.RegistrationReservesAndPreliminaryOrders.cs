extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using IxteMexApiV7::IxteMex.Api.Devices;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V7.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using IPreliminaryOrder = IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder;
using PreliminaryOrderItemProduct = IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects.PreliminaryOrderItemProduct;

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.BillsPaymentAndOrderDeletion.cs
        IDisposable IOperationServiceInternal.RegisterPaymentSystem(IPaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder)
	        
        {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method RegisterPaymentSystem from plugin “{0}” with argument(s) paymentProcessor=\"{1}\" canProcessPaymentReturnWithoutOrder=\"{2}\" ({3})", plugin.Name, paymentProcessor, canProcessPaymentReturnWithoutOrder, callId));
            // The null check comes after the start trace, so a rejected null call still leaves a
            // "Start" line with an empty argument and no matching "End" line.
            if (paymentProcessor == null)
                throw new ArgumentNullException("paymentProcessor");
            // Only this registration is gated by the plugin's license mask. A plugin whose
            // AllowedOperations lacks the RegisterPaymentSystem bit gets
            // LicenseRestrictionException before anything is registered or counted.
            if ((plugin.AllowedOperations & Operations.RegisterPaymentSystem) == 0)
                throw new LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");
	        
            
            
	        // Argument and license checks run before this scope, so a rejected call throws without
	        // being counted in metrics and without the "is calling" debug line.
	        using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RegisterPaymentSystem", new Dictionary<string, object>(){{"ApiVersion", "V7"}, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
	            
                Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", plugin.Name);
	            
                var disposable = RegisterPaymentSystem(paymentProcessor, canProcessPaymentReturnWithoutOrder);
                // The plugin takes ownership of the registration, so it can be undone when the
                // plugin is unloaded even if the plugin never disposes the returned handle.
                plugin.AddResource(disposable);
                // The plugin receives a wrapper around the same registration that can cross the
                // remoting boundary. Disposing either the wrapper or the plugin's resource list
                // ends the registration.
                var result = new RemotableDisposable(disposable);
                Log.Trace(string.Format("End method RegisterPaymentSystem from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }

        IDisposable IOperationServiceInternal.RegisterCashRegisterFactory(ICashRegisterFactory cashRegisterFactory)
	        
        {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method RegisterCashRegisterFactory from plugin “{0}” with argument(s) cashRegisterFactory=\"{1}\" ({2})", plugin.Name, cashRegisterFactory, callId));
            if (cashRegisterFactory == null)
                throw new ArgumentNullException("cashRegisterFactory");
	        
            
            
	        using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RegisterCashRegisterFactory", new Dictionary<string, object>(){{"ApiVersion", "V7"}, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
	            
                Log.DebugFormat("Plugin “{0}” is calling RegisterCashRegisterFactory operation", plugin.Name);
	            
                var disposable = RegisterCashRegisterFactory(cashRegisterFactory);
                plugin.AddResource(disposable);
                var result = new RemotableDisposable(disposable);
                Log.Trace(string.Format("End method RegisterCashRegisterFactory from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }

        IDisposable IOperationServiceInternal.RegisterScaleFactory(IScaleFactory scaleFactory)
	        
        {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method RegisterScaleFactory from plugin “{0}” with argument(s) scaleFactory=\"{1}\" ({2})", plugin.Name, scaleFactory, callId));
            if (scaleFactory == null)
                throw new ArgumentNullException("scaleFactory");
	        
            
            
	        using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RegisterScaleFactory", new Dictionary<string, object>(){{"ApiVersion", "V7"}, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
	            
                Log.DebugFormat("Plugin “{0}” is calling RegisterScaleFactory operation", plugin.Name);
	            
                var disposable = RegisterScaleFactory(scaleFactory);
                plugin.AddResource(disposable);
                var result = new RemotableDisposable(disposable);
                Log.Trace(string.Format("End method RegisterScaleFactory from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }

        IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(IChequeTaskProcessor chequeTaskProcessor)
	        
        {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method RegisterChequeTaskProcessor from plugin “{0}” with argument(s) chequeTaskProcessor=\"{1}\" ({2})", plugin.Name, chequeTaskProcessor, callId));
            if (chequeTaskProcessor == null)
                throw new ArgumentNullException("chequeTaskProcessor");
	        
            
            
	        using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RegisterChequeTaskProcessor", new Dictionary<string, object>(){{"ApiVersion", "V7"}, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
	            
                Log.DebugFormat("Plugin “{0}” is calling RegisterChequeTaskProcessor operation", plugin.Name);
	            
                var disposable = RegisterChequeTaskProcessor(chequeTaskProcessor);
                plugin.AddResource(disposable);
                var result = new RemotableDisposable(disposable);
                Log.Trace(string.Format("End method RegisterChequeTaskProcessor from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }
#endif

        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, RemotableFunc<(Guid courierServiceId, string courierServiceName)[]> getServicesCallback)
	        
        {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method RegisterExternalCourierServicesProvider from plugin “{0}” with argument(s) providerId=\"{1}\" getServicesCallback=\"{2}\" ({3})", plugin.Name, providerId, getServicesCallback, callId));
            // Only null is rejected here; an empty providerId passes through to the inner
            // registration unchanged.
            if (providerId == null)
                throw new ArgumentNullException("providerId");
            if (getServicesCallback == null)
                throw new ArgumentNullException("getServicesCallback");
	        
            
            
	        using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RegisterExternalCourierServicesProvider", new Dictionary<string, object>(){{"ApiVersion", "V7"}, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
	            
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);
	            
                // The remotable callback is passed on as a plain delegate to its Invoke method.
                // Each time the services list is read, the call goes back to the plugin's side.
                var disposable = RegisterExternalCourierServicesProvider(providerId, getServicesCallback.Invoke);
                plugin.AddResource(disposable);
                var result = new RemotableDisposable(disposable);
                Log.Trace(string.Format("End method RegisterExternalCourierServicesProvider from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }

        bool IOperationServiceInternal.CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
	        
        {
            Guid callId = Guid.NewGuid();
            // Only the ids are logged, so the trace does not depend on how the plugin's objects
            // format themselves. The "?." keeps this line from throwing before the null checks
            // below.
            Log.Trace(string.Format("Start method CanProductBePaidWithPaymentType from plugin “{0}” with argument(s) product=\"{1}\" paymentType=\"{2}\" ({3})", plugin.Name, product?.Id, paymentType?.Id, callId));
            if (product == null)
                throw new ArgumentNullException("product");
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            // Plugin-facing objects are resolved to their server-side counterparts before the
            // guarded scope, so a lookup failure throws before metrics are recorded.
            var productSource = GetProductSource(product);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
	        
            
            
	        using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CanProductBePaidWithPaymentType", new Dictionary<string, object>(){{"ApiVersion", "V7"}, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
	            
                var returnValue = CanProductBePaidWithPaymentType(productSource, paymentTypeSource);
                Log.Trace(string.Format("End method CanProductBePaidWithPaymentType from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, callId));
                return returnValue;
            }
        }

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.BillsPaymentAndOrderDeletion.cs
        void IOperationServiceInternal.DeleteOrder(ICredentials credentials, IOrder order)
	        
        {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method DeleteOrder from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, order?.Id, callId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            // Calls made through the operation service handed to a notification event handler are
            // refused. Only the default service, whose extensionPoint is None, may delete orders.
            if (extensionPoint != ExtensionPoints.None)
	            throw new InvalidOperationException($"Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service.");
            // The order is resolved only after the extension-point check, so a refused call does
            // no lookup work.
            var orderSource = GetOrderSource(order);
	        
            
            
            
	        using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("DeleteOrder", new Dictionary<string, object>(){{"ApiVersion", "V7"}, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
	            
                // The user is resolved from credentials inside the guarded scope and after the
                // metric, so a call with bad credentials is still counted.
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", plugin.Name);
                DeleteOrder(userSource, orderSource);
                Log.Trace(string.Format("End method DeleteOrder from plugin “{0}” ({1})", plugin.Name, callId));
            }
        }

        void IOperationServiceInternal.CancelReserve(ICredentials credentials, IReserve reserve, ReserveCancelReason reason)
	        
        {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method CancelReserve from plugin “{0}” with argument(s) reserve=\"{1}\" reason=\"{2}\" ({3})", plugin.Name, reserve?.Id, reason, callId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (reserve == null)
                throw new ArgumentNullException("reserve");
            // Same rule as DeleteOrder: cancelling a reservation is refused from a notification
            // event handler's operation service.
            if (extensionPoint != ExtensionPoints.None)
	            throw new InvalidOperationException($"Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service.");
            var reserveSource = GetReserveSource(reserve);
	        
            
            
            
	        using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CancelReserve", new Dictionary<string, object>(){{"ApiVersion", "V7"}, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
	            
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation", plugin.Name);
                // The reason value is forwarded as given, with no range check on the enum at this
                // layer.
                CancelReserve(userSource, reserveSource, reason);
                Log.Trace(string.Format("End method CancelReserve from plugin “{0}” ({1})", plugin.Name, callId));
            }
        }

        IReserve IOperationServiceInternal.TryGetReserveByExternalId(Guid externalId)
	        
        {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method TryGetReserveByExternalId from plugin “{0}” with argument(s) externalId=\"{1}\" ({2})", plugin.Name, externalId, callId));
            // Even this read-only lookup is limited to the default operation service, unlike the
            // preliminary-order lookups below.
            if (extensionPoint != ExtensionPoints.None)
	            throw new InvalidOperationException($"Method “TryGetReserveByExternalId” cannot be called using operation service of notification event handler, use default operation service.");
	        
            
            
	        using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryGetReserveByExternalId", new Dictionary<string, object>(){{"ApiVersion", "V7"}, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
	            
                // The server-side reservation is projected into the V7 data shape before it is
                // returned. Whatever TryGetReserveByExternalId yields when nothing matches is
                // handed straight to the projector.
                var returnValue = new global::IxteMex.Api.V7.Data.Projector().CreateFrom(TryGetReserveByExternalId(externalId));
                Log.Trace(string.Format("End method TryGetReserveByExternalId from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, callId));
                return returnValue;
            }
        }

        bool IOperationServiceInternal.IsAllCafeSessionsOpen()
	        
        {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method IsAllCafeSessionsOpen from plugin “{0}” ({1})", plugin.Name, callId));
	        
            
            
	        using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("IsAllCafeSessionsOpen", new Dictionary<string, object>(){{"ApiVersion", "V7"}, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
	            
                // IsAllCafeSessionsOpen and IsAllCafeSessionsClosed are separate queries. Both can
                // be false at once when some sessions are open and others closed.
                var returnValue = IsAllCafeSessionsOpen();
                Log.Trace(string.Format("End method IsAllCafeSessionsOpen from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, callId));
                return returnValue;
            }
        }

        bool IOperationServiceInternal.IsAllCafeSessionsClosed()
	        
        {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method IsAllCafeSessionsClosed from plugin “{0}” ({1})", plugin.Name, callId));
	        
            
            
	        using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("IsAllCafeSessionsClosed", new Dictionary<string, object>(){{"ApiVersion", "V7"}, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
	            
                var returnValue = IsAllCafeSessionsClosed();
                Log.Trace(string.Format("End method IsAllCafeSessionsClosed from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, callId));
                return returnValue;
            }
        }

        bool IOperationServiceInternal.IsMultiCashRegisterConfiguration()
	        
        {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method IsMultiCashRegisterConfiguration from plugin “{0}” ({1})", plugin.Name, callId));
	        
            
            
	        using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("IsMultiCashRegisterConfiguration", new Dictionary<string, object>(){{"ApiVersion", "V7"}, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
	            
                var returnValue = IsMultiCashRegisterConfiguration();
                Log.Trace(string.Format("End method IsMultiCashRegisterConfiguration from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, callId));
                return returnValue;
            }
        }

        IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IOrder order)
	        
        {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method GetOrderItemProductGroups from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, order?.Id, callId));
            if (order == null)
                throw new ArgumentNullException("order");
            // The order is resolved from the plugin's object before any metric, and no
            // extension-point check applies here.
            var orderSource = GetOrderSource(order);
	        
            
            
            
	        using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetOrderItemProductGroups", new Dictionary<string, object>(){{"ApiVersion", "V7"}, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
	            
                // The nested list is returned without projection, and the end trace logs only the
                // list object itself, not its contents.
                var returnValue = GetOrderItemProductGroups(orderSource);
                Log.Trace(string.Format("End method GetOrderItemProductGroups from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, callId));
                return returnValue;
            }
        }
#endif

        IReadOnlyList<IPreliminaryOrder> IOperationServiceInternal.GetPreliminaryOrders()
	        
        {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method GetPreliminaryOrders from plugin “{0}” ({1})", plugin.Name, callId));
	        
            
            
	        using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetPreliminaryOrders", new Dictionary<string, object>(){{"ApiVersion", "V7"}, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
	            
                var projector = new global::IxteMex.Api.V7.Data.Projector();
                // One projector is shared across all items, and ToList materialises the list
                // inside the guarded scope so no lazy enumeration escapes it. An empty source
                // gives an empty list, and the trace then reports 0 items.
                var returnValue = GetPreliminaryOrders().Select(item => projector.CreateFrom(item)).ToList();
                Log.Trace(string.Format("End method GetPreliminaryOrders from plugin “{0}” with {1} items ({2})", plugin.Name, returnValue.Count, callId));
                return returnValue;
            }
        }

        IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id)
	        
        {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method GetPreliminaryOrderById from plugin “{0}” with argument(s) id=\"{1}\" ({2})", plugin.Name, id, callId));
	        
            
            
	        using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetPreliminaryOrderById", new Dictionary<string, object>(){{"ApiVersion", "V7"}, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
	            
                // GetPreliminaryOrderById and TryGetPreliminaryOrderById differ only in the inner
                // call. Either way the result goes through the projector.
                var returnValue = new global::IxteMex.Api.V7.Data.Projector().CreateFrom(GetPreliminaryOrderById(id));
                Log.Trace(string.Format("End method GetPreliminaryOrderById from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, callId));
                return returnValue;
            }
        }

        IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id)
	        
        {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method TryGetPreliminaryOrderById from plugin “{0}” with argument(s) id=\"{1}\" ({2})", plugin.Name, id, callId));
	        
            
            
	        using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryGetPreliminaryOrderById", new Dictionary<string, object>(){{"ApiVersion", "V7"}, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
	            
                var returnValue = new global::IxteMex.Api.V7.Data.Projector().CreateFrom(TryGetPreliminaryOrderById(id));
                Log.Trace(string.Format("End method TryGetPreliminaryOrderById from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, callId));
                return returnValue;
            }
        }

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayCafeSessionsAndPrinters.cs
        IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder(string number, string originName, IReadOnlyList<PreliminaryOrderItemProduct> products)
	        
        {
            Guid callId = Guid.NewGuid();
            // Only the product count is logged, not the products. The explicit "null" text keeps
            // this trace from throwing ahead of the null check.
            Log.Trace(string.Format("Start method CreatePreliminaryOrder from plugin “{0}” with argument(s) number=\"{1}\" originName=\"{2}\" products within {3} items ({4})", plugin.Name, number, originName, products == null ? "null" : products.Count().ToString(), callId));
            // Only products is required; number and originName may be null and are passed on
            // unchanged. An empty list passes this check.
            if (products == null)
                throw new ArgumentNullException("products");
	        
            
            
	        using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CreatePreliminaryOrder", new Dictionary<string, object>(){{"ApiVersion", "V7"}, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
	            
                Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", plugin.Name);
                // The newly created order is projected to the V7 shape, so the plugin gets an API
                // object rather than the server-side one.
                var returnValue = new global::IxteMex.Api.V7.Data.Projector().CreateFrom(CreatePreliminaryOrder(number, originName, products));
                Log.Trace(string.Format("End method CreatePreliminaryOrder from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, callId));
                return returnValue;
            }
        }
#endif

        void IOperationServiceInternal.DeletePreliminaryOrder(IPreliminaryOrder order)
	        
        {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method DeletePreliminaryOrder from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, order?.Id, callId));
            if (order == null)
                throw new ArgumentNullException("order");
            // The plugin's preliminary order is resolved to its server-side counterpart before the
            // guarded scope, so an unknown order fails before being counted.
            var orderSource = GetPreliminaryOrderSource(order);
	        
            
            
            
	        using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("DeletePreliminaryOrder", new Dictionary<string, object>(){{"ApiVersion", "V7"}, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
	            
                Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name);
                DeletePreliminaryOrder(orderSource);
                Log.Trace(string.Format("End method DeletePreliminaryOrder from plugin “{0}” ({1})", plugin.Name, callId));
            }
        }

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayCafeSessionsAndPrinters.cs
        void IOperationServiceInternal.ChangePreliminaryOrder(IPreliminaryOrder order, string newNumber, string newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
	        
        {
            Guid callId = Guid.NewGuid();
            // As in CreatePreliminaryOrder, only the product count is traced, and the null guard
            // keeps the format call itself from throwing.
            Log.Trace(string.Format("Start method ChangePreliminaryOrder from plugin “{0}” with argument(s) order=\"{1}\" newNumber=\"{2}\" newOriginName=\"{3}\" newProducts within {4} items ({5})", plugin.Name, order?.Id, newNumber, newOriginName, newProducts == null ? "null" : newProducts.Count().ToString(), callId));
            if (order == null)
                throw new ArgumentNullException("order");
            // Only order and newProducts are checked. newNumber and newOriginName may be null, and
            // an empty newProducts list is accepted.
            if (newProducts == null)
                throw new ArgumentNullException("newProducts");
            var orderSource = GetPreliminaryOrderSource(order);
	        
            
            
            
	        using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("ChangePreliminaryOrder", new Dictionary<string, object>(){{"ApiVersion", "V7"}, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
	            
                Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name);
                // Nothing is returned. The plugin must fetch the order again to see the changed
                // state.
                ChangePreliminaryOrder(orderSource, newNumber, newOriginName, newProducts);
                Log.Trace(string.Format("End method ChangePreliminaryOrder from plugin “{0}” ({1})", plugin.Name, callId));
            }
        }
#endif

    }
}
