using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.V10.Data;
using System;
using System.Collections.Generic;
using System.Linq;


namespace IxteMex.Api.V10 {
    
    
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal {

        /// <summary>
        /// Reverses a past order on behalf of a plugin. The order, payment type, removal type,
        /// section and credentials are required. Order type, cheque info, taxation system and
        /// organisation details may be null.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrder(IxteMex.Api.Data.Orders.PastOrder pastOrder, IxteMex.Api.Data.Payments.IPaymentType paymentType, IxteMex.Api.Data.Orders.IRemovalType removalType, IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection, IxteMex.Api.Data.Organization.IOrderType orderType, IxteMex.Api.Data.Security.ICredentials credentials, IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo, Nullable<IxteMex.Api.Data.Device.Tasks.TaxationSystem> taxationSystem, IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo) {
            // The trace id ties the Start and End trace lines of one call together. When the call
            // throws, only the Start line carries it.
            Guid traceId = Guid.NewGuid();
            // The metric is recorded before any validation, so calls that later fail on null
            // arguments or licensing are still counted.
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("StornoPastOrder", new Dictionary<string, object>(){{ "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
            // Reference arguments are logged by Id rather than whole, and a null argument shows as
            // an empty value. Logging happens before validation, so a call rejected for a null
            // argument is still traced with its values.
            Log.Trace(string.Format("Start method StornoPastOrder from plugin “{0}” with argument(s) pastOrder=\"{1}\" paymentType=\"{2}\" removalType=\"{3}\" restaurantSection=\"{4}\" orderType=\"{5}\" chequeAdditionalInfo=\"{6}\" taxationSystem=\"{7}\" organizationDetailsInfo=\"{8}\" ({9})", plugin.Name, pastOrder, paymentType == null ? ((Guid?)null) : paymentType.Id, removalType == null ? ((Guid?)null) : removalType.Id, restaurantSection == null ? ((Guid?)null) : restaurantSection.Id, orderType == null ? ((Guid?)null) : orderType.Id, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo, traceId));
            if ((credentials == null)) {
                throw new System.ArgumentNullException("credentials");
            }
            if ((pastOrder == null)) {
                throw new System.ArgumentNullException("pastOrder");
            }
            if ((paymentType == null)) {
                throw new System.ArgumentNullException("paymentType");
            }
            if ((removalType == null)) {
                throw new System.ArgumentNullException("removalType");
            }
            if ((restaurantSection == null)) {
                throw new System.ArgumentNullException("restaurantSection");
            }
            // Bit 4 of AllowedOperations is the licence flag shared by both reversal methods. It
            // is tested after the null checks, so a null argument still raises
            // ArgumentNullException even for an unlicensed plugin.
            if (((((int)plugin.AllowedOperations) & 4) == 0)) {
                throw new IxteMex.Api.Exceptions.LicenseRestrictionException("Method “StornoPastOrder” isn\'t licensed.");
            }
            Brarovo.CashServer.Services.Data.IPaymentType @paymentTypeSource = this.GetPaymentTypeSource(paymentType);
            Brarovo.CashServer.Services.Data.IRemovalType @removalTypeSource = this.GetRemovalTypeSource(removalType);
            Brarovo.CashServer.Services.Data.IRestaurantSection @restaurantSectionSource = this.GetRestaurantSectionSource(restaurantSection);
            // The order type is the one optional reference. When it is null, a null source is
            // passed on and no lookup is attempted.
            Brarovo.CashServer.Services.Data.IOrderType @orderTypeSource = ((orderType != null) ? this.GetOrderTypeSource(orderType) : null);
            // The read lock from PreventDisposing is held until the server call returns, so this
            // service cannot be disposed while the call is in flight. The source lookups above run
            // before the lock is taken.
            using (Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                // The user is resolved from the credentials only inside the lock, immediately
                // before the reversal.
                Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrder operation", plugin.Name);
                this.StornoPastOrder(user, pastOrder, @paymentTypeSource, @removalTypeSource, @restaurantSectionSource, @orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
                Log.Trace(string.Format("End method StornoPastOrder from plugin “{0}” ({1})", plugin.Name, traceId));
            }
        }
        
        /// <summary>
        /// Reverses selected items of past orders. It follows the same rules as StornoPastOrder,
        /// but takes a list of items in place of a whole order. An empty list is not rejected here.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrderItems(System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Orders.PastOrderItem> items, IxteMex.Api.Data.Payments.IPaymentType paymentType, IxteMex.Api.Data.Orders.IRemovalType removalType, IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection, IxteMex.Api.Data.Organization.IOrderType orderType, IxteMex.Api.Data.Security.ICredentials credentials, IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo, Nullable<IxteMex.Api.Data.Device.Tasks.TaxationSystem> taxationSystem, IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo) {
            Guid traceId = Guid.NewGuid();
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("StornoPastOrderItems", new Dictionary<string, object>(){{ "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
            // Only the number of items is logged, not their contents. A null list is logged as
            // "null" before the check below rejects it.
            Log.Trace(string.Format("Start method StornoPastOrderItems from plugin “{0}” with argument(s) items within {1} items paymentType=\"{2}\" removalType=\"{3}\" restaurantSection=\"{4}\" orderType=\"{5}\" chequeAdditionalInfo=\"{6}\" taxationSystem=\"{7}\" organizationDetailsInfo=\"{8}\" ({9})", plugin.Name, ((items == null) ? "null" : items.Count()), paymentType == null ? ((Guid?)null) : paymentType.Id, removalType == null ? ((Guid?)null) : removalType.Id, restaurantSection == null ? ((Guid?)null) : restaurantSection.Id, orderType == null ? ((Guid?)null) : orderType.Id, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo, traceId));
            if ((credentials == null)) {
                throw new System.ArgumentNullException("credentials");
            }
            if ((items == null)) {
                throw new System.ArgumentNullException("items");
            }
            if ((paymentType == null)) {
                throw new System.ArgumentNullException("paymentType");
            }
            if ((removalType == null)) {
                throw new System.ArgumentNullException("removalType");
            }
            if ((restaurantSection == null)) {
                throw new System.ArgumentNullException("restaurantSection");
            }
            // This is the same licence bit 4 as StornoPastOrder, so a plugin licensed for one
            // reversal method is licensed for both.
            if (((((int)plugin.AllowedOperations) & 4) == 0)) {
                throw new IxteMex.Api.Exceptions.LicenseRestrictionException("Method “StornoPastOrderItems” isn\'t licensed.");
            }
            Brarovo.CashServer.Services.Data.IPaymentType @paymentTypeSource = this.GetPaymentTypeSource(paymentType);
            Brarovo.CashServer.Services.Data.IRemovalType @removalTypeSource = this.GetRemovalTypeSource(removalType);
            Brarovo.CashServer.Services.Data.IRestaurantSection @restaurantSectionSource = this.GetRestaurantSectionSource(restaurantSection);
            // The order type is optional here as well, and a null value passes a null source
            // through.
            Brarovo.CashServer.Services.Data.IOrderType @orderTypeSource = ((orderType != null) ? this.GetOrderTypeSource(orderType) : null);
            using (Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrderItems operation", plugin.Name);
                this.StornoPastOrderItems(user, items, @paymentTypeSource, @removalTypeSource, @restaurantSectionSource, @orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
                Log.Trace(string.Format("End method StornoPastOrderItems from plugin “{0}” ({1})", plugin.Name, traceId));
            }
        }
        
        /// <summary>
        /// Lists the removal types that a plugin may pass to the reversal methods. It needs no
        /// credentials and no licence bit.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Orders.IRemovalType> IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems() {
            IxteMex.Api.V10.Data.Projector r;
            Guid traceId = Guid.NewGuid();
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("GetRemovalTypesToStornoPastOrderItems", new Dictionary<string, object>(){{ "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
            Log.Trace(string.Format("Start method GetRemovalTypesToStornoPastOrderItems from plugin “{0}” ({1})", plugin.Name, traceId));
            using (Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetRemovalTypesToStornoPastOrderItems operation", plugin.Name);
                // The projector turns server-side objects into plugin API objects. ToList forces
                // the projection to run while the read lock is still held, not later when the
                // caller enumerates.
                r = new IxteMex.Api.V10.Data.Projector();
                System.Collections.Generic.List<IxteMex.Api.Data.Orders.IRemovalType> r_result = GetRemovalTypesToStornoPastOrderItems().Select(delegate (Brarovo.CashServer.Services.Data.IRemovalType e) {
                        return r.CreateFrom(e);
                    }).ToList();
                Log.Trace(string.Format("End method GetRemovalTypesToStornoPastOrderItems from plugin “{0}” with {1} items ({2})", plugin.Name, r_result.Count, traceId));
                return r_result;
            }
        }
        
        /// <summary>
        /// Lists the payment types usable for reversals, under the same rules as the removal type
        /// list.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Payments.IPaymentType> IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems() {
            IxteMex.Api.V10.Data.Projector r;
            Guid traceId = Guid.NewGuid();
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("GetPaymentTypesToStornoPastOrderItems", new Dictionary<string, object>(){{ "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
            Log.Trace(string.Format("Start method GetPaymentTypesToStornoPastOrderItems from plugin “{0}” ({1})", plugin.Name, traceId));
            using (Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToStornoPastOrderItems operation", plugin.Name);
                // As with removal types, the list is materialised inside the lock, so every
                // payment type is projected before the lock is released.
                r = new IxteMex.Api.V10.Data.Projector();
                System.Collections.Generic.List<IxteMex.Api.Data.Payments.IPaymentType> r_result = GetPaymentTypesToStornoPastOrderItems().Select(delegate (Brarovo.CashServer.Services.Data.IPaymentType e) {
                        return r.CreateFrom(e);
                    }).ToList();
                Log.Trace(string.Format("End method GetPaymentTypesToStornoPastOrderItems from plugin “{0}” with {1} items ({2})", plugin.Name, r_result.Count, traceId));
                return r_result;
            }
        }
        
        /// <summary>
        /// Lists the taxation systems allowed for reversals. The server's list is returned without
        /// projection.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Device.Tasks.TaxationSystem> IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems() {
            Guid traceId = Guid.NewGuid();
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("GetTaxationSystemsToStornoPastOrderItems", new Dictionary<string, object>(){{ "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
            Log.Trace(string.Format("Start method GetTaxationSystemsToStornoPastOrderItems from plugin “{0}” ({1})", plugin.Name, traceId));
            using (Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetTaxationSystemsToStornoPastOrderItems operation", plugin.Name);
                System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Device.Tasks.TaxationSystem> result = GetTaxationSystemsToStornoPastOrderItems();
                // The list object itself is formatted into the message, not its count or its
                // elements.
                Log.Trace(string.Format("End method GetTaxationSystemsToStornoPastOrderItems from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
                return result;
            }
        }
        
        /// <summary>
        /// Starts a timed service item on an order, for the user resolved from the credentials.
        /// </summary>
        void IOperationServiceInternal.StartService(IxteMex.Api.Data.Orders.IOrder order, IxteMex.Api.Data.Orders.IOrderServiceItem service, IxteMex.Api.Data.Security.ICredentials credentials) {
            Guid traceId = Guid.NewGuid();
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("StartService", new Dictionary<string, object>(){{ "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
            Log.Trace(string.Format("Start method StartService from plugin “{0}” with argument(s) order=\"{1}\" service=\"{2}\" ({3})", plugin.Name, order == null ? ((Guid?)null) : order.Id, service == null ? ((Guid?)null) : service.Id, traceId));
            if ((credentials == null)) {
                throw new System.ArgumentNullException("credentials");
            }
            if ((order == null)) {
                throw new System.ArgumentNullException("order");
            }
            if ((service == null)) {
                throw new System.ArgumentNullException("service");
            }
            // ExtensionPoints.None means the service is not bound to an event handler, and any
            // call is allowed. Otherwise the handler's flags must include CommandHandler, or the
            // call is rejected before any order lookup or user resolution.
            if (((this.extensionPoint != ExtensionPoints.None) 
                        && ((long)(this.extensionPoint & ExtensionPoints.OrderEditor) == 0))) {
                throw new System.InvalidOperationException(string.Format("Method “StartService” cannot be called using operation service of {0} event handler.", this.extensionPoint));
            }
            // The plugin order is mapped to its server entity before the lock is taken. A lookup
            // failure therefore leaves without entering the lock or resolving the user.
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = this.GetOrderSource(order);
            using (Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartService operation", plugin.Name);
                this.StartService(user, orderSource, service);
                Log.Trace(string.Format("End method StartService from plugin “{0}” ({1})", plugin.Name, traceId));
            }
        }
        
        /// <summary>
        /// Stops a timed service item on an order.
        /// </summary>
        void IOperationServiceInternal.StopService(IxteMex.Api.Data.Orders.IOrder order, IxteMex.Api.Data.Orders.IOrderServiceItem service, IxteMex.Api.Data.Security.ICredentials credentials) {
            Guid traceId = Guid.NewGuid();
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("StopService", new Dictionary<string, object>(){{ "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
            Log.Trace(string.Format("Start method StopService from plugin “{0}” with argument(s) order=\"{1}\" service=\"{2}\" ({3})", plugin.Name, order == null ? ((Guid?)null) : order.Id, service == null ? ((Guid?)null) : service.Id, traceId));
            if ((credentials == null)) {
                throw new System.ArgumentNullException("credentials");
            }
            if ((order == null)) {
                throw new System.ArgumentNullException("order");
            }
            if ((service == null)) {
                throw new System.ArgumentNullException("service");
            }
            // This uses the same handler rule as StartService. A service may only be stopped from
            // outside an event handler or from a command handler.
            if (((this.extensionPoint != ExtensionPoints.None) 
                        && ((long)(this.extensionPoint & ExtensionPoints.OrderEditor) == 0))) {
                throw new System.InvalidOperationException(string.Format("Method “StopService” cannot be called using operation service of {0} event handler.", this.extensionPoint));
            }
            // The order is resolved outside the lock, the same as in StartService.
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = this.GetOrderSource(order);
            using (Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StopService operation", plugin.Name);
                this.StopService(user, orderSource, service);
                Log.Trace(string.Format("End method StopService from plugin “{0}” ({1})", plugin.Name, traceId));
            }
        }
        
        /// <summary>
        /// Returns the organisation fingerprint as raw bytes. There are no arguments and no licence
        /// check.
        /// </summary>
        byte[] IOperationServiceInternal.GetOrganizationFingerprint() {
            Guid traceId = Guid.NewGuid();
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("GetOrganizationFingerprint", new Dictionary<string, object>(){{ "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
            Log.Trace(string.Format("Start method GetOrganizationFingerprint from plugin “{0}” ({1})", plugin.Name, traceId));
            using (Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name);
                byte[] result = GetOrganizationFingerprint();
                // The array object itself is formatted into the message, not its bytes.
                Log.Trace(string.Format("End method GetOrganizationFingerprint from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
                return result;
            }
        }
        
        /// <summary>
        /// This overload takes no credentials, so no user is resolved before the status change. A
        /// null newStatus is passed through unchanged.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(IxteMex.Api.Data.Kitchen.IKitchenOrder order, Nullable<IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus> newStatus) {
            Guid traceId = Guid.NewGuid();
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("SetKitchenOrderProcessingStatus", new Dictionary<string, object>(){{ "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
            Log.Trace(string.Format("Start method SetKitchenOrderProcessingStatus from plugin “{0}” with argument(s) order=\"{1}\" newStatus=\"{2}\" ({3})", plugin.Name, order == null ? ((Guid?)null) : order.Id, newStatus, traceId));
            if ((order == null)) {
                throw new System.ArgumentNullException("order");
            }
            // The kitchen order is mapped to its server counterpart before the read lock is taken.
            Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder orderSource = this.GetKitchenOrderSource(order);
            using (Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                SetKitchenOrderProcessingStatus(orderSource, newStatus);
                Log.Trace(string.Format("End method SetKitchenOrderProcessingStatus from plugin “{0}” ({1})", plugin.Name, traceId));
            }
        }
        
        // A repeat of SetKitchenOrderProcessingStatus: the copy in OperationServiceInternal.KitchenStatusesAndPersonalSessions.cs is built.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_KITCHEN_STATUSES_AND_PERSONAL_SESSIONS
        /// <summary>
        /// This overload checks credentials before the order. A call with both null reports the
        /// credentials.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(IxteMex.Api.Data.Kitchen.IKitchenOrder order, IxteMex.Api.Data.Security.ICredentials credentials, Nullable<IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus> newStatus) {
            Guid traceId = Guid.NewGuid();
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("SetKitchenOrderProcessingStatus", new Dictionary<string, object>(){{ "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
            Log.Trace(string.Format("Start method SetKitchenOrderProcessingStatus from plugin “{0}” with argument(s) order=\"{1}\" newStatus=\"{2}\" ({3})", plugin.Name, order == null ? ((Guid?)null) : order.Id, newStatus, traceId));
            if ((credentials == null)) {
                throw new System.ArgumentNullException("credentials");
            }
            if ((order == null)) {
                throw new System.ArgumentNullException("order");
            }
            Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder orderSource = this.GetKitchenOrderSource(order);
            using (Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                this.SetKitchenOrderProcessingStatus(user, orderSource, newStatus);
                Log.Trace(string.Format("End method SetKitchenOrderProcessingStatus from plugin “{0}” ({1})", plugin.Name, traceId));
            }
        }
        
        /// <summary>
        /// This overload addresses the kitchen order only by id, without credentials or user
        /// resolution. The id is not checked here, and an empty Guid is passed on as is.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(System.Guid kitchenOrderId, Nullable<IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus> newStatus) {
            Guid traceId = Guid.NewGuid();
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("SetKitchenOrderProcessingStatus", new Dictionary<string, object>(){{ "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
            Log.Trace(string.Format("Start method SetKitchenOrderProcessingStatus from plugin “{0}” with argument(s) kitchenOrderId=\"{1}\" newStatus=\"{2}\" ({3})", plugin.Name, kitchenOrderId, newStatus, traceId));
            using (Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                this.SetKitchenOrderProcessingStatus(kitchenOrderId, newStatus);
                Log.Trace(string.Format("End method SetKitchenOrderProcessingStatus from plugin “{0}” ({1})", plugin.Name, traceId));
            }
        }
        
        /// <summary>
        /// This overload uses the same id-based form as the one above, but resolves a user from the
        /// credentials inside the lock.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(System.Guid kitchenOrderId, IxteMex.Api.Data.Security.ICredentials credentials, Nullable<IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus> newStatus) {
            Guid traceId = Guid.NewGuid();
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("SetKitchenOrderProcessingStatus", new Dictionary<string, object>(){{ "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }});
            Log.Trace(string.Format("Start method SetKitchenOrderProcessingStatus from plugin “{0}” with argument(s) kitchenOrderId=\"{1}\" newStatus=\"{2}\" ({3})", plugin.Name, kitchenOrderId, newStatus, traceId));
            if ((credentials == null)) {
                throw new System.ArgumentNullException("credentials");
            }
            using (Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                this.SetKitchenOrderProcessingStatus(user, kitchenOrderId, newStatus);
                Log.Trace(string.Format("End method SetKitchenOrderProcessingStatus from plugin “{0}” ({1})", plugin.Name, traceId));
            }
        }
#endif
    }
}
