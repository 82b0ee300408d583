/*
 * Forwards calls made by a V9 plugin to the operation service's internal overloads, wrapping each
 * one in the same sequence of steps. Each explicit interface member records a telemetry metric
 * tagged with API version "V9" and the plugin's name and version. When trace logging is on, it
 * writes start and end lines that share a per-call GUID, then rejects null arguments. Some members
 * also reject calls from unsuitable extension points or map API entities to server-side sources.
 * The real work runs inside a PreventDisposing scope, usually after resolving the user from the
 * credentials. The metric and the start trace come before validation, so rejected calls are still
 * counted and traced.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Print;
using IxteMexApiV9::IxteMex.Api.Editors;
using IxteMex.Api.Extensions;
using ICredentials = IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V9
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns the delivery orders related to the given one as V9 API objects. Each server
        /// entity from the internal overload is converted through a fresh Projector and cast to
        /// IDeliveryOrder. No extension-point check is made here.
        /// </summary>
        IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetRelatedDeliveryOrders(IDeliveryOrder delivery)
        {
            var method = "GetRelatedDeliveryOrders";
            // The trace level is checked once per call, so the GUID and the start and end messages
            // cost nothing when tracing is off.
            var loggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The same GUID appears in the start and end trace lines so the two can be paired when
            // calls interleave. It is an empty string when tracing is off, because it is only read
            // under loggingEnabled.
            var loggingId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
#pragma warning disable CS0618
            // The obsolete-member warning is suppressed for this single call only. The metric is
            // recorded before any argument check, so calls that go on to throw are still counted.
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
#pragma warning restore CS0618
                "brarovo.api.get_related_delivery_orders",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    {
                        "brarovo.api_version", "V9"
                    },
                    {
                        "brarovo.plugin.name", this.plugin.Name
                    },
                    {
                        "brarovo.plugin.version", this.plugin.Version
                    },
                });
            if (loggingEnabled)
            {
                // The start trace runs before the null check, so it uses delivery?.Id to avoid
                // failing on a null argument.
                Log.Trace($@"Start method {method} from plugin “{plugin.Name}” with argument(s) delivery=""{delivery?.Id}"" ({loggingId})");
            }

            // After this line delivery is known to be non-null, which GetDeliveryOrderSource
            // relies on.
            if (delivery == null) throw new ArgumentNullException(nameof(delivery));

            // The API object is mapped to its server-side delivery order before the
            // PreventDisposing scope is entered. Any failure in that lookup therefore happens
            // outside the scope.
            var deliveryOrder = GetDeliveryOrderSource(delivery);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetRelatedDeliveryOrders operation", plugin.Name);
                // A new Projector is created for every call, so no projection state is shared
                // between calls.
                var projector = new V9.Data.Projector();
                // ToList forces the lazy Select to run while the PreventDisposing scope is still
                // open. If the enumeration were deferred, the projection would happen after the
                // scope had been disposed. An empty source yields an empty list, not null.
                var result = GetRelatedDeliveryOrders(deliveryOrder).
                    Select(e => (IDeliveryOrder)projector.CreateFrom(e)).
                    ToList();

                if (loggingEnabled)
                {
                    Log.Trace($@"End method {method} from plugin “{plugin.Name}” with {result.Count} items ({loggingId})");
                }
                // The end trace reports only the item count. If any step throws, no end line is
                // written, so a start line without a matching end marks a failed call.
                return result;
            }
        }

        /// <summary>
        /// Submits the edits collected in an edit session on behalf of the user resolved from the
        /// credentials, and returns the internal overload's result unchanged. No extension-point
        /// check is made, unlike CreateEditSession.
        /// </summary>
        ISubmittedEntities IOperationServiceInternal.SubmitChanges(IEditSession editSession, ICredentials credentials)
        {
            var method = "SubmitChanges";
            var loggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
#pragma warning disable CS0618
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
#pragma warning restore CS0618
                "brarovo.api.submit_changes",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    {
                        "brarovo.api_version", "V9"
                    },
                    {
                        "brarovo.plugin.name", this.plugin.Name
                    },
                    {
                        "brarovo.plugin.version", this.plugin.Version
                    },
                });
            if (loggingEnabled)
            {
                // The edit session is traced through its ToString, which may be null at this
                // point.
                Log.Trace($@"Start method {method} from plugin “{plugin.Name}” with argument(s) editSession=""{editSession}"" ({loggingId})");
            }
            // Credentials are checked before the edit session, so when both are null the exception
            // names credentials.
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (editSession == null) throw new ArgumentNullException(nameof(editSession));

            using (PreventDisposing())
            {
                // The user is resolved inside the PreventDisposing scope, so a failing lookup
                // still disposes the scope on the way out.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SubmitChanges operation", plugin.Name);
                // The user and session are passed to the internal overload of the same name. The
                // explicit interface member does not call itself.
                var result = SubmitChanges(user, editSession);
                if (loggingEnabled)
                {
                    Log.Trace($@"End method {method} from plugin “{plugin.Name}” with {result} ({loggingId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Creates a new edit session through the internal overload and takes no arguments. It is
        /// the only member here whose extension-point rule uses AnyUi rather than AnyOperationUi.
        /// </summary>
        IEditSession IOperationServiceInternal.CreateEditSession()
        {
            var method = "CreateEditSession";
            var loggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
#pragma warning disable CS0618
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
#pragma warning restore CS0618
                "brarovo.api.create_edit_session",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    {
                        "brarovo.api_version", "V9"
                    },
                    {
                        "brarovo.plugin.name", this.plugin.Name
                    },
                    {
                        "brarovo.plugin.version", this.plugin.Version
                    },
                });
            if (loggingEnabled)
            {
                Log.Trace($@"Start method {method} from plugin “{plugin.Name}” ({loggingId})");
            }

            // The call is refused when extensionPoint is set and every one of its bits lies inside
            // AnyUi. Masking with ~AnyUi then leaves None. The call is allowed when extensionPoint
            // is None, or when it carries at least one bit outside AnyUi.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ~ExtensionPoints.AnyUi) == ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “{0}” cannot be called using operation service of {1} event handler.", method, extensionPoint));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CreateEditSession operation", plugin.Name);
                // The result is returned as produced and is traced through its ToString.
                var result = CreateEditSession();
                if (loggingEnabled)
                {
                    Log.Trace($@"End method {method} from plugin “{plugin.Name}” with {result} ({loggingId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Posts an error message through AddErrorMessageImpl. The timeout may be null and is
        /// passed on unchanged; no extension-point check applies.
        /// </summary>
        void IOperationServiceInternal.AddErrorMessage(string message, string sender, TimeSpan? timeout)
        {
            var method = "AddErrorMessage";
            var loggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
#pragma warning disable CS0618
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
#pragma warning restore CS0618
                "brarovo.api.add_error_message",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    {
                        "brarovo.api_version", "V9"
                    },
                    {
                        "brarovo.plugin.name", this.plugin.Name
                    },
                    {
                        "brarovo.plugin.version", this.plugin.Version
                    },
                });
            if (loggingEnabled)
            {
                Log.Trace($@"Start method {method} from plugin “{plugin.Name}” with argument(s) message=""{message}"" sender=""{sender}"" timeout=""{timeout}"" ({loggingId})");
            }

            // Only message and sender are required. An empty string passes these checks.
            if (message == null) throw new ArgumentNullException(nameof(message));
            if (sender == null) throw new ArgumentNullException(nameof(sender));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", plugin.Name);
                // Nothing is returned. The end trace is written only if the Impl call completes
                // without throwing.
                AddErrorMessageImpl(message, sender, timeout);
                if (loggingEnabled)
                {
                    Log.Trace($@"End method {method} from plugin “{plugin.Name}” ({loggingId})");
                }
            }
        }


        /// <summary>
        /// Same steps as AddErrorMessage, but delegates to AddWarningMessageImpl and records its
        /// own metric name.
        /// </summary>
        void IOperationServiceInternal.AddWarningMessage(string message, string sender, TimeSpan? timeout)
        {
            var method = "AddWarningMessage";
            var loggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
#pragma warning disable CS0618
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
#pragma warning restore CS0618
                "brarovo.api.add_warning_message",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    {
                        "brarovo.api_version", "V9"
                    },
                    {
                        "brarovo.plugin.name", this.plugin.Name
                    },
                    {
                        "brarovo.plugin.version", this.plugin.Version
                    },
                });
            if (loggingEnabled)
            {
                Log.Trace($@"Start method {method} from plugin “{plugin.Name}” with argument(s) message=""{message}"" sender=""{sender}"" timeout=""{timeout}"" ({loggingId})");
            }

            if (message == null) throw new ArgumentNullException(nameof(message));
            if (sender == null) throw new ArgumentNullException(nameof(sender));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", plugin.Name);
                // As with the other message members, the nullable timeout is passed through
                // without validation.
                AddWarningMessageImpl(message, sender, timeout);
                if (loggingEnabled)
                {
                    Log.Trace($@"End method {method} from plugin “{plugin.Name}” ({loggingId})");
                }
            }
        }


        /// <summary>
        /// Same steps as the other message members, but delegates to AddNotificationMessageImpl.
        /// </summary>
        void IOperationServiceInternal.AddNotificationMessage(string message, string sender, TimeSpan? timeout)
        {
            var method = "AddNotificationMessage";
            var loggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
#pragma warning disable CS0618
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
#pragma warning restore CS0618
                "brarovo.api.add_notification_message",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    {
                        "brarovo.api_version", "V9"
                    },
                    {
                        "brarovo.plugin.name", this.plugin.Name
                    },
                    {
                        "brarovo.plugin.version", this.plugin.Version
                    },
                });
            if (loggingEnabled)
            {
                Log.Trace($@"Start method {method} from plugin “{plugin.Name}” with argument(s) message=""{message}"" sender=""{sender}"" timeout=""{timeout}"" ({loggingId})");
            }

            if (message == null) throw new ArgumentNullException(nameof(message));
            if (sender == null) throw new ArgumentNullException(nameof(sender));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", plugin.Name);
                // Message and sender are already known to be non-null here, and the timeout may
                // still be null.
                AddNotificationMessageImpl(message, sender, timeout);
                if (loggingEnabled)
                {
                    Log.Trace($@"End method {method} from plugin “{plugin.Name}” ({loggingId})");
                }
            }
        }


        /// <summary>
        /// Prints the given cooking items of an order for the resolved user. The item list is
        /// passed through as received; an empty list passes the null check.
        /// </summary>
        void IOperationServiceInternal.PrintOrderItems(IOrder order, IReadOnlyList<IOrderCookingItem> orderItems, ICredentials credentials)
        {
            var method = "PrintOrderItems";
            var loggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
#pragma warning disable CS0618
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
#pragma warning restore CS0618
                "brarovo.api.print_order_items",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    {
                        "brarovo.api_version", "V9"
                    },
                    {
                        "brarovo.plugin.name", this.plugin.Name
                    },
                    {
                        "brarovo.plugin.version", this.plugin.Version
                    },
                });
            if (loggingEnabled)
            {
                // The trace reports the item count, or the literal text "null" when the list is
                // null. Count() is the LINQ extension over IReadOnlyList.
                Log.Trace($@"Start method {method} from plugin “{plugin.Name}” with argument(s) order=""{order?.Id}"" orderItems within {orderItems?.Count().ToString() ?? "null"} items ({loggingId})");
            }
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (orderItems == null) throw new ArgumentNullException(nameof(orderItems));

            // The call is refused when extensionPoint is set but shares no bit with
            // AnyOperationUi. It is allowed when extensionPoint is None or has any AnyOperationUi
            // bit. The same rule guards the bill, cancel and cooking members below.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.AnyOperationUi) == ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “{0}” cannot be called using operation service of {1} event handler.", method, extensionPoint));
            }

            // The API order is mapped to its server-side source after validation and outside the
            // PreventDisposing scope, as in the other order-based members.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                // The user comes from the credentials, which were checked for null before the
                // extension-point test.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintOrderItems operation", plugin.Name);
                PrintOrderItems(user, orderSource, orderItems);
                if (loggingEnabled)
                {
                    Log.Trace($@"End method {method} from plugin “{plugin.Name}” ({loggingId})");
                }
            }
        }


        /// <summary>
        /// Prints the bill cheque of an order for the resolved user. The printerSelectionMode enum
        /// is passed on unchecked.
        /// </summary>
        void IOperationServiceInternal.PrintBillCheque(IOrder order, ICredentials credentials, PrinterSelectionMode printerSelectionMode)
        {
            var method = "PrintBillCheque";
            var loggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
#pragma warning disable CS0618
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
#pragma warning restore CS0618
                "brarovo.api.print_bill_cheque",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    {
                        "brarovo.api_version", "V9"
                    },
                    {
                        "brarovo.plugin.name", this.plugin.Name
                    },
                    {
                        "brarovo.plugin.version", this.plugin.Version
                    },
                });
            if (loggingEnabled)
            {
                Log.Trace($@"Start method {method} from plugin “{plugin.Name}” with argument(s) order=""{order?.Id}"" printerSelectionMode=""{printerSelectionMode}"" ({loggingId})");
            }
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));

            // Uses the same AnyOperationUi gate as PrintOrderItems, so a forbidden handler fails
            // before the order source or user is looked up.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.AnyOperationUi) == ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “{0}” cannot be called using operation service of {1} event handler.", method, extensionPoint));
            }

            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBillCheque operation", plugin.Name);
                // The printer selection mode goes straight to the internal overload, which decides
                // how it is used.
                PrintBillCheque(user, orderSource, printerSelectionMode);
                if (loggingEnabled)
                {
                    Log.Trace($@"End method {method} from plugin “{plugin.Name}” ({loggingId})");
                }
            }
        }


        /// <summary>
        /// Bills an order for the resolved user and returns the string from the internal overload.
        /// The tape width is passed through without a range check, so zero or negative values reach
        /// the overload unchanged.
        /// </summary>
        string IOperationServiceInternal.BillOrder(IOrder order, int tapeWidth, ICredentials credentials)
        {
            var method = "BillOrder";
            var loggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
#pragma warning disable CS0618
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
#pragma warning restore CS0618
                "brarovo.api.bill_order",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    {
                        "brarovo.api_version", "V9"
                    },
                    {
                        "brarovo.plugin.name", this.plugin.Name
                    },
                    {
                        "brarovo.plugin.version", this.plugin.Version
                    },
                });
            if (loggingEnabled)
            {
                // The tape width is traced as given, which helps when the returned text does not
                // look as expected.
                Log.Trace($@"Start method {method} from plugin “{plugin.Name}” with argument(s) order=""{order?.Id}"" tapeWidth=""{tapeWidth}"" ({loggingId})");
            }
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.AnyOperationUi) == ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “{0}” cannot be called using operation service of {1} event handler.", method, extensionPoint));
            }

            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling BillOrder operation", plugin.Name);
                // The result is returned as produced, and the end trace includes it in full.
                var result = BillOrder(user, orderSource, tapeWidth);
                if (loggingEnabled)
                {
                    Log.Trace($@"End method {method} from plugin “{plugin.Name}” with {result} ({loggingId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Cancels the bill of an order for the resolved user. The validation order and
        /// extension-point rule match BillOrder.
        /// </summary>
        void IOperationServiceInternal.CancelBill(IOrder order, ICredentials credentials)
        {
            var method = "CancelBill";
            var loggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
#pragma warning disable CS0618
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
#pragma warning restore CS0618
                "brarovo.api.cancel_bill",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    {
                        "brarovo.api_version", "V9"
                    },
                    {
                        "brarovo.plugin.name", this.plugin.Name
                    },
                    {
                        "brarovo.plugin.version", this.plugin.Version
                    },
                });
            if (loggingEnabled)
            {
                Log.Trace($@"Start method {method} from plugin “{plugin.Name}” with argument(s) order=""{order?.Id}"" ({loggingId})");
            }
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));

            // Has the same AnyOperationUi gate as the other order operations, so cancelling is
            // refused from handlers outside that set.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.AnyOperationUi) == ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “{0}” cannot be called using operation service of {1} event handler.", method, extensionPoint));
            }

            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelBill operation", plugin.Name);
                // Nothing is returned. Success is marked only by the absence of an exception and,
                // with tracing on, by the end line.
                CancelBill(user, orderSource);
                if (loggingEnabled)
                {
                    Log.Trace($@"End method {method} from plugin “{plugin.Name}” ({loggingId})");
                }
            }
        }


        /// <summary>
        /// Starts cooking one course of an order for the resolved user. The course is a value
        /// passed through unchecked, while the order and credentials must be non-null.
        /// </summary>
        void IOperationServiceInternal.StartCourseCooking(IOrder order, OrderItemCourse course, ICredentials credentials)
        {
            var method = "StartCourseCooking";
            var loggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
#pragma warning disable CS0618
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
#pragma warning restore CS0618
                "brarovo.api.start_course_cooking",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    {
                        "brarovo.api_version", "V9"
                    },
                    {
                        "brarovo.plugin.name", this.plugin.Name
                    },
                    {
                        "brarovo.plugin.version", this.plugin.Version
                    },
                });
            if (loggingEnabled)
            {
                // The course is traced through its string form.
                Log.Trace($@"Start method {method} from plugin “{plugin.Name}” with argument(s) order=""{order?.Id}"" course=""{course}"" ({loggingId})");
            }
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.AnyOperationUi) == ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “{0}” cannot be called using operation service of {1} event handler.", method, extensionPoint));
            }

            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartCourseCooking operation", plugin.Name);
                // The mapped order source, not the API order, is passed together with the course.
                StartCourseCooking(user, orderSource, course);
                if (loggingEnabled)
                {
                    Log.Trace($@"End method {method} from plugin “{plugin.Name}” ({loggingId})");
                }
            }
        }


        /// <summary>
        /// Starts cooking the given cooking items of an order for the resolved user. Its checks
        /// match PrintOrderItems, with the list named products.
        /// </summary>
        void IOperationServiceInternal.StartProductsCooking(IOrder order, IReadOnlyList<IOrderCookingItem> products, ICredentials credentials)
        {
            var method = "StartProductsCooking";
            var loggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
#pragma warning disable CS0618
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
#pragma warning restore CS0618
                "brarovo.api.start_products_cooking",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    {
                        "brarovo.api_version", "V9"
                    },
                    {
                        "brarovo.plugin.name", this.plugin.Name
                    },
                    {
                        "brarovo.plugin.version", this.plugin.Version
                    },
                });
            if (loggingEnabled)
            {
                // The list count is computed with a null-conditional, because this trace runs
                // before the null check on products.
                Log.Trace($@"Start method {method} from plugin “{plugin.Name}” with argument(s) order=""{order?.Id}"" products within {products?.Count().ToString() ?? "null"} items ({loggingId})");
            }
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (products == null) throw new ArgumentNullException(nameof(products));

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.AnyOperationUi) == ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “{0}” cannot be called using operation service of {1} event handler.", method, extensionPoint));
            }

            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartProductsCooking operation", plugin.Name);
                // The products list is passed on as received; an empty list is not rejected here.
                StartProductsCooking(user, orderSource, products);
                if (loggingEnabled)
                {
                    Log.Trace($@"End method {method} from plugin “{plugin.Name}” ({loggingId})");
                }
            }
        }


        /// <summary>
        /// Prints a banquet reserve for the resolved user. It has no extension-point check, unlike
        /// the order print members.
        /// </summary>
        void IOperationServiceInternal.PrintBanquet(IReserve banquet, ICredentials credentials)
        {
            var method = "PrintBanquet";
            var loggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
#pragma warning disable CS0618
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
#pragma warning restore CS0618
                "brarovo.api.print_banquet",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    {
                        "brarovo.api_version", "V9"
                    },
                    {
                        "brarovo.plugin.name", this.plugin.Name
                    },
                    {
                        "brarovo.plugin.version", this.plugin.Version
                    },
                });
            if (loggingEnabled)
            {
                Log.Trace($@"Start method {method} from plugin “{plugin.Name}” with argument(s) banquet=""{banquet?.Id}"" ({loggingId})");
            }
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (banquet == null) throw new ArgumentNullException(nameof(banquet));

            // The reserve is mapped through GetReserveSource rather than GetOrderSource, before
            // the PreventDisposing scope is entered.
            var banquetSource = GetReserveSource(banquet);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBanquet operation", plugin.Name);
                // The internal overload gets the server-side reserve source, not the API object.
                PrintBanquet(user, banquetSource);
                if (loggingEnabled)
               {
// Written only after PrintBanquet returns normally, and it pairs with the start line through the
// shared GUID.
Log.Trace($@"End method {method} from plugin “{plugin.Name}” ({loggingId})");
                }
            }
        }

    }
}
