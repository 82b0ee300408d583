extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net.Core;
using Brarovo.Framework.Common.Log;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using Brarovo.Telemetry;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    /// <summary>
    /// Plugin-facing V7 operation service. Every entry point follows the same order: trace the
    /// start, validate arguments, check licence and calling context, resolve plugin objects, then
    /// do the work inside a PreventDisposing scope where metrics, debug log, the operation and the
    /// end trace happen.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        IxteMexApiV7::IxteMex.Api.Editors.IEditSession IOperationServiceInternal.CreateEditSession()
        {
            // The trace level is read once per call, so the start and end lines are both written
            // or both skipped even if the level changes mid-call.
            bool verboseLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // The GUID is only generated when tracing is on; it pairs the Start and End trace
            // lines of one call. When tracing is off it stays empty and is never written.
            string operationId = verboseLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Start is traced before any check, so a call rejected below still leaves a Start line
            // with no matching End line.
            if (verboseLoggingEnabled) Log.Trace("Start method CreateEditSession from plugin “" + plugin.Name + "” (" + operationId + ")");
                        
            // ExtensionPoints.None means the default operation service and is not restricted. Any
            // other value must include the UserInteractionAllowed flag; for example, a handler
            // whose flags hold only PrintingAllowed gets InvalidOperationException here.
            if (extensionPoint != ExtensionPoints.None
                && (extensionPoint & ExtensionPoints.UserInteractionAllowed) == ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    string.Format("Method “CreateEditSession” cannot be called using operation service of {0} event handler.", extensionPoint));
            }
                      
            // The using block guarantees the PreventDisposing scope is released on exit, including
            // when the creation below throws.
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.create_edit_session",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V7"}, 
                        {"brarovo.plugin.name", plugin.Name}, 
                        {"brarovo.plugin.version", plugin.Version}
                    });
                // The End trace below is skipped if creation throws, so a Start line without an
                // End line for the same id marks a failed call.
                var editSession = CreateEditSession();
                if (verboseLoggingEnabled) Log.Trace(string.Format("End method CreateEditSession from plugin “{0}” with {1} ({2})", plugin.Name, editSession, operationId));
                    
                return editSession;
                
            }
        }
        
        void IOperationServiceInternal.AddErrorMessage(string message, string sender, TimeSpan? timeout)
        {
            bool verboseLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string operationId = verboseLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Arguments are traced before the null checks, so null values show up in the trace as
            // empty.
            if (verboseLoggingEnabled) Log.Trace(string.Format("Start method AddErrorMessage from plugin “{0}” with argument(s) message=\"{1}\" sender=\"{2}\" timeout=\"{3}\" ({4})", plugin.Name, message, sender, timeout, operationId));
            // Null arguments are rejected only after the Start trace and before any metric is
            // recorded, so rejected calls are not counted.
            if (message == null) throw new ArgumentNullException("message");
            if (sender == null) throw new ArgumentNullException("sender");
                        
            using (PreventDisposing())
            {
                // The metric is recorded before the operation runs, so it counts attempts,
                // including ones that later throw.
                BrarovoMetrics.RecordWithTags("brarovo.api.add_error_message",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V7"}, 
                        {"brarovo.plugin.name", plugin.Name}, 
                        {"brarovo.plugin.version", plugin.Version}
                    });
                
                // The debug line is written regardless of the trace level, unlike the Start and
                // End lines.
                Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", plugin.Name);
                AddErrorMessageImpl(message, sender, timeout);
                if (verboseLoggingEnabled) Log.Trace("End method AddErrorMessage from plugin “" + plugin.Name + "” (" + operationId + ")");
            }
        }
        
        void IOperationServiceInternal.AddWarningMessage(string message, string sender, TimeSpan? timeout)
        {
            bool verboseLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string operationId = verboseLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // This method follows the same order as AddErrorMessage: trace, null checks, then
            // metric and work inside the scope.
            if (verboseLoggingEnabled) Log.Trace(string.Format("Start method AddWarningMessage from plugin “{0}” with argument(s) message=\"{1}\" sender=\"{2}\" timeout=\"{3}\" ({4})", plugin.Name, message, sender, timeout, operationId));
            if (message == null) throw new ArgumentNullException("message");
            if (sender == null) throw new ArgumentNullException("sender");
                        
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.add_warning_message",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V7"}, 
                        {"brarovo.plugin.name", plugin.Name}, 
                        {"brarovo.plugin.version", plugin.Version}
                    });
                
                Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", plugin.Name);
                AddWarningMessageImpl(message, sender, timeout);
                if (verboseLoggingEnabled) Log.Trace("End method AddWarningMessage from plugin “" + plugin.Name + "” (" + operationId + ")");
            }
        }
        
        void IOperationServiceInternal.AddNotificationMessage(string message, string sender, TimeSpan? timeout)
        {
            bool verboseLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string operationId = verboseLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // This method follows the same order as AddErrorMessage; only the metric name and the
            // implementation called differ.
            if (verboseLoggingEnabled) Log.Trace(string.Format("Start method AddNotificationMessage from plugin “{0}” with argument(s) message=\"{1}\" sender=\"{2}\" timeout=\"{3}\" ({4})", plugin.Name, message, sender, timeout, operationId));
            if (message == null) throw new ArgumentNullException("message");
            if (sender == null) throw new ArgumentNullException("sender");
                        
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.add_notification_message",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V7"}, 
                        {"brarovo.plugin.name", plugin.Name}, 
                        {"brarovo.plugin.version", plugin.Version}
                    });
                
                Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", plugin.Name);
                AddNotificationMessageImpl(message, sender, timeout);
                if (verboseLoggingEnabled) Log.Trace("End method AddNotificationMessage from plugin “" + plugin.Name + "” (" + operationId + ")");
            }
        }
        
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.MenuSearchAndMessages.cs
        void IOperationServiceInternal.PrintOrderItems(IxteMexApiV7::IxteMex.Api.Data.Security.ICredentials credentials, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder order, IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderCookingItem> orderItems)
        {
            bool verboseLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string operationId = verboseLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Only the order id and the item count are traced, not the items. A null list is
            // written as "null" because this line runs before the null checks.
            if (verboseLoggingEnabled) Log.Trace(string.Format("Start method PrintOrderItems from plugin “{0}” with argument(s) order=\"{1}\" orderItems within {2} items ({3})", plugin.Name, (Guid?)order?.Id, orderItems == null ? "null" : (object)orderItems.Count(), operationId));
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (orderItems == null) throw new ArgumentNullException("orderItems");
            // In a handler context the PrintingAllowed flag is required; the default service
            // (None) may always print.
            if (extensionPoint != ExtensionPoints.None &&
                (extensionPoint & ExtensionPoints.PrintingAllowed) == ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    string.Format("Method “PrintOrderItems” cannot be called using operation service of {0} event handler.", extensionPoint));
            }
                        
            // The order is resolved before entering the scope, so a failure here throws before any
            // metric is recorded.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.print_order_items",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V7"}, 
                        {"brarovo.plugin.name", plugin.Name}, 
                        {"brarovo.plugin.version", plugin.Version}
                    });
                
                // The user is resolved from credentials after the metric is recorded, so calls
                // with credentials that cannot be resolved are still counted.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintOrderItems operation", plugin.Name);
                // The items are passed on as given; an empty list is not rejected here.
                PrintOrderItems(user, orderSource, orderItems);
                if (verboseLoggingEnabled) Log.Trace("End method PrintOrderItems from plugin “" + plugin.Name + "” (" + operationId + ")");
            }
        }
#endif
        
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.BillsPaymentAndOrderDeletion.cs
        void IOperationServiceInternal.PrintBillCheque(IxteMexApiV7::IxteMex.Api.Data.Security.ICredentials credentials, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV7::IxteMex.Api.Data.Print.PrinterSelectionMode printerSelectionMode)
        {
            bool verboseLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string operationId = verboseLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // printerSelectionMode is an enum value and is not validated here; it is passed
            // through unchanged.
            if (verboseLoggingEnabled) Log.Trace(string.Format("Start method PrintBillCheque from plugin “{0}” with argument(s) order=\"{1}\" printerSelectionMode=\"{2}\" ({3})", plugin.Name, (Guid?)order?.Id, printerSelectionMode, operationId));
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (extensionPoint != ExtensionPoints.None &&
                (extensionPoint & ExtensionPoints.PrintingAllowed) == ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    string.Format("Method “PrintBillCheque” cannot be called using operation service of {0} event handler.", extensionPoint));
            }
                        
            // The order is resolved before the scope, matching PrintOrderItems, so a failure here
            // is not counted in metrics.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.print_bill_cheque",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V7"}, 
                        {"brarovo.plugin.name", plugin.Name}, 
                        {"brarovo.plugin.version", plugin.Version}
                    });
                
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBillCheque operation", plugin.Name);
                PrintBillCheque(user, orderSource, printerSelectionMode);
                if (verboseLoggingEnabled) Log.Trace("End method PrintBillCheque from plugin “" + plugin.Name + "” (" + operationId + ")");
            }
        }
        
        string IOperationServiceInternal.BillOrder(IxteMexApiV7::IxteMex.Api.Data.Security.ICredentials credentials, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder order, int tapeWidth)
        {
            bool verboseLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string operationId = verboseLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // tapeWidth is traced and passed through unchecked; this method does not validate its
            // range.
            if (verboseLoggingEnabled) Log.Trace(string.Format("Start method BillOrder from plugin “{0}” with argument(s) order=\"{1}\" tapeWidth=\"{2}\" ({3})", plugin.Name, (Guid?)order?.Id, tapeWidth, operationId));
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (extensionPoint != ExtensionPoints.None &&
                (extensionPoint & ExtensionPoints.PrintingAllowed) == ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    string.Format("Method “BillOrder” cannot be called using operation service of {0} event handler.", extensionPoint));
            }

            // The order is resolved outside the scope, so a failure here is not counted in
            // metrics.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.bill_order",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V7"}, 
                        {"brarovo.plugin.name", plugin.Name}, 
                        {"brarovo.plugin.version", plugin.Version}
                    });
                var user = GetUser(credentials);
                
                Log.DebugFormat("Plugin “{0}” is calling BillOrder operation", plugin.Name);
                // The returned string is both traced and returned unchanged to the plugin.
                var result = BillOrder(user, orderSource, tapeWidth);
                if (verboseLoggingEnabled) Log.Trace("End method BillOrder from plugin “" + plugin.Name + "” with " + result + " (" + operationId + ")");

                return result;
            }
        }
        
        void IOperationServiceInternal.CancelBill(IxteMexApiV7::IxteMex.Api.Data.Security.ICredentials credentials, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder order)
        {
            bool verboseLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string operationId = verboseLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (verboseLoggingEnabled) Log.Trace(string.Format("Start method CancelBill from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, (Guid?)order?.Id, operationId));
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            // CancelBill uses the same PrintingAllowed gate as the printing calls.
            if (extensionPoint != ExtensionPoints.None &&
                (extensionPoint & ExtensionPoints.PrintingAllowed) == ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    string.Format("Method “CancelBill” cannot be called using operation service of {0} event handler.", extensionPoint));
            }
                        
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.cancel_bill",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V7"}, 
                        {"brarovo.plugin.name", plugin.Name}, 
                        {"brarovo.plugin.version", plugin.Version}
                    });
                
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelBill operation", plugin.Name);
                CancelBill(user, orderSource);
                if (verboseLoggingEnabled) Log.Trace("End method CancelBill from plugin “" + plugin.Name + "” (" + operationId + ")");
            }
        }
        
        void IOperationServiceInternal.StartCourseCooking(IxteMexApiV7::IxteMex.Api.Data.Security.ICredentials credentials, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV7::IxteMex.Api.Data.Orders.OrderItemCourse course)
        {
            bool verboseLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string operationId = verboseLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (verboseLoggingEnabled) Log.Trace(string.Format("Start method StartCourseCooking from plugin “{0}” with argument(s) order=\"{1}\" course=\"{2}\" ({3})", plugin.Name, (Guid?)order?.Id, course, operationId));
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            // Cooking a course is gated by PrintingAllowed in handler contexts, the same flag the
            // print methods check.
            if (extensionPoint != ExtensionPoints.None &&
                (extensionPoint & ExtensionPoints.PrintingAllowed) == ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    string.Format("Method “StartCourseCooking” cannot be called using operation service of {0} event handler.", extensionPoint));
            }
                        
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.start_course_cooking",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V7"}, 
                        {"brarovo.plugin.name", plugin.Name}, 
                        {"brarovo.plugin.version", plugin.Version}
                    });
                
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartCourseCooking operation", plugin.Name);
                // course is passed as given and is only traced before this call.
                StartCourseCooking(user, orderSource, course);
                if (verboseLoggingEnabled) Log.Trace("End method StartCourseCooking from plugin “" + plugin.Name + "” (" + operationId + ")");
            }
        }
#endif
        
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.BillsPaymentAndOrderDeletion.cs
        void IOperationServiceInternal.StartProductsCooking(IxteMexApiV7::IxteMex.Api.Data.Security.ICredentials credentials, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder order, IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderCookingItem> products)
        {
            bool verboseLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string operationId = verboseLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Only the product count is traced, and null is written as "null" because this line
            // runs before the null checks.
            if (verboseLoggingEnabled) Log.Trace(string.Format("Start method StartProductsCooking from plugin “{0}” with argument(s) order=\"{1}\" products within {2} items ({3})", plugin.Name, (Guid?)order?.Id, products == null ? "null" : (object)products.Count(), operationId));
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (products == null) throw new ArgumentNullException("products");
            if (extensionPoint != ExtensionPoints.None &&
                (extensionPoint & ExtensionPoints.PrintingAllowed) == ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    string.Format("Method “StartProductsCooking” cannot be called using operation service of {0} event handler.", extensionPoint));
            }
                        
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.start_products_cooking",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V7"}, 
                        {"brarovo.plugin.name", plugin.Name}, 
                        {"brarovo.plugin.version", plugin.Version}
                    });
                
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartProductsCooking operation", plugin.Name);
                // The products list is forwarded as given; an empty list is not rejected here.
                StartProductsCooking(user, orderSource, products);
                if (verboseLoggingEnabled) Log.Trace("End method StartProductsCooking from plugin “" + plugin.Name + "” (" + operationId + ")");
            }
        }
#endif
        
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.BillsPaymentAndOrderDeletion.cs
        void IOperationServiceInternal.PrintBanquet(IxteMexApiV7::IxteMex.Api.Data.Security.ICredentials credentials, IxteMexApiV7::IxteMex.Api.Data.Brd.IReserve banquet)
        {
            bool verboseLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string operationId = verboseLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // This method checks only for null arguments; it applies no licence or extension point
            // check.
            if (verboseLoggingEnabled) Log.Trace(string.Format("Start method PrintBanquet from plugin “{0}” with argument(s) banquet=\"{1}\" ({2})", plugin.Name, (Guid?)banquet?.Id, operationId));
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (banquet == null) throw new ArgumentNullException("banquet");
                        
            // The banquet is resolved to its reserve source before the scope, so a failure here
            // happens before the metric is recorded.
            var reserveSource = GetReserveSource(banquet);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.print_banquet",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V7"}, 
                        {"brarovo.plugin.name", plugin.Name}, 
                        {"brarovo.plugin.version", plugin.Version}
                    });
                
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBanquet operation", plugin.Name);
                PrintBanquet(user, reserveSource);
                if (verboseLoggingEnabled) Log.Trace("End method PrintBanquet from plugin “" + plugin.Name + "” (" + operationId + ")");
            }
        }
        
        void IOperationServiceInternal.PrintTableReservedCheque(IxteMexApiV7::IxteMex.Api.Data.Security.ICredentials credentials, IxteMexApiV7::IxteMex.Api.Data.Brd.IReserve reserve)
        {
            bool verboseLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string operationId = verboseLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // This method checks only for null arguments, the same as PrintBanquet; it applies no
            // licence or context check.
            if (verboseLoggingEnabled) Log.Trace(string.Format("Start method PrintTableReservedCheque from plugin “{0}” with argument(s) reserve=\"{1}\" ({2})", plugin.Name, (Guid?)reserve?.Id, operationId));
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (reserve == null) throw new ArgumentNullException("reserve");
                        
            // The reserve is resolved before the scope, so a failure here is not counted in
            // metrics.
            var reserveSource = GetReserveSource(reserve);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.print_table_reserved_cheque",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V7"}, 
                        {"brarovo.plugin.name", plugin.Name}, 
                        {"brarovo.plugin.version", plugin.Version}
                    });
                
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintTableReservedCheque operation", plugin.Name);
                PrintTableReservedCheque(user, reserveSource);
                if (verboseLoggingEnabled) Log.Trace("End method PrintTableReservedCheque from plugin “" + plugin.Name + "” (" + operationId + ")");
            }
        }
        
        void IOperationServiceInternal.PayOrderAndPayOutOnUser(IxteMexApiV7::IxteMex.Api.Data.Security.ICredentials credentials, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType paymentType, decimal sum, IxteMexApiV7::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo)
        {
            bool verboseLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string operationId = verboseLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Only ids are traced for the order and payment type; sum and chequeAdditionalInfo are
            // formatted as they are.
            if (verboseLoggingEnabled) Log.Trace(string.Format("Start method PayOrderAndPayOutOnUser from plugin “{0}” with argument(s) order=\"{1}\" paymentType=\"{2}\" sum=\"{3}\" chequeAdditionalInfo=\"{4}\" ({5})", plugin.Name, (Guid?)order?.Id, (Guid?)paymentType?.Id, sum, chequeAdditionalInfo, operationId));
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (paymentType == null) throw new ArgumentNullException("paymentType");
            // The licence check comes before the context check, so an unlicensed plugin gets
            // LicenseRestrictionException even when calling from a handler.
            if ((plugin.AllowedOperations & AllowedOperations.FrontEditing) == AllowedOperations.None)
            {
                throw new LicenseRestrictionException("Method “PayOrderAndPayOutOnUser” isn't licensed.");
            }
            // Unlike the other methods, any non-None extension point is rejected here, whatever
            // its flags; only the default operation service may pay.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    string.Format("Method “PayOrderAndPayOutOnUser” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            }
                        
            // Both the order and the payment type are resolved before the scope, so a failure in
            // either throws before the metric is recorded.
            var orderSource = GetOrderSource(order);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.pay_order_and_pay_out_on_user",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V7"}, 
                        {"brarovo.plugin.name", plugin.Name}, 
                        {"brarovo.plugin.version", plugin.Version}
                    });
                
                // The user is resolved inside the scope, after the metric, as in the other
                // credentialed calls.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PayOrderAndPayOutOnUser operation", plugin.Name);
                PayOrderAndPayOutOnUser(user, orderSource, paymentTypeSource, sum, chequeAdditionalInfo);
                if (verboseLoggingEnabled) Log.Trace("End method PayOrderAndPayOutOnUser from plugin “" + plugin.Name + "” (" + operationId + ")");
            }
        }
#endif
    }
}
