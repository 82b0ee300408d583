/*
 * Implements the V10Preview1 plugin operations for unprocessing a payment, adding and deleting
 * donations, deleting an order or cancelling a new delivery while hiding items from OLAP, opening
 * and closing a cafe session, reading a session's host-terminal cash sum, and finding bill or
 * document printers. Each method follows one pipeline: record a tagged metric, write a start trace
 * when Trace is on, then validate arguments, and for most methods the licence flags, and then the
 * extension point. It then resolves any API objects to server-side sources and runs the work under
 * a read lock from PreventDisposing, released in a finally block. The shared state used is plugin,
 * extensionPoint and Log, and a per-call GUID pairs each start trace line with its end line.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using log4net;
using log4net.Core;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Print;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Unprocesses a payment item on an order for the user behind credentials. The order is
        /// resolved to its server-side source, but paymentItem and chequeAdditionalInfo go to the
        /// internal overload as they arrive. The call is allowed only when the plugin's licence
        /// includes OperationService and extensionPoint is None.
        /// </summary>
        void IOperationServiceInternal.UnprocessPayment(IOrder order, IPaymentItem paymentItem, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal)
        {
            // The Trace level is read once and reused, so this call writes either both its start
            // and end trace lines or neither, even if the log level changes while it runs.
            bool isTraceEnabled = this.Log.Logger.IsEnabledFor(Level.Trace);
            // A fresh GUID tags the start and end trace lines so overlapping calls can be paired
            // in the log; with Trace off no GUID is generated and the string stays empty.
            string callingGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // The metric is recorded before any check, so calls that later throw for a null
            // argument, a missing licence or a wrong extension point are still counted, tagged
            // with API version and plugin name and version.
            BrarovoMetrics.RecordWithTags("brarovo.api.unprocess_payment", new Dictionary<string, object>
            {
                {
                    "brarovo.api_version",
                    "V10Preview1"
                },
                {
                    "brarovo.plugin.name",
                    this.plugin.Name
                },
                {
                    "brarovo.plugin.version",
                    this.plugin.Version
                }
            });
            if (isTraceEnabled)
            {
                // Only entity ids are logged, and a null argument shows as an empty value because
                // a null Guid? formats as empty text; this runs before the null checks, so a
                // failing call leaves a start line with no end line.
                this.Log.Trace(string.Format("Start method UnprocessPayment from plugin “{0}” with argument(s) order=\"{1}\" paymentItem=\"{2}\" chequeAdditionalInfo=\"{3}\" isReturnUnfiscalWhenCannotReturnFiscal=\"{4}\" ({5})", new object[]
                {
                    this.plugin.Name,
                    (order != null) ? new Guid?(order.Id) : null,
                    (paymentItem != null) ? new Guid?(paymentItem.Id) : null,
                    chequeAdditionalInfo,
                    isReturnUnfiscalWhenCannotReturnFiscal,
                    callingGuid
                }));
            }
            // Credentials are checked first, so when several arguments are null the exception
            // names credentials.
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (paymentItem == null)
            {
                throw new ArgumentNullException("paymentItem");
            }
            // Bitwise licence test: if AllowedOperations lacks the OperationService bit the AND
            // yields None and the call is refused before any server object is looked up.
            if ((this.plugin.AllowedOperations & PluginLicenseOperations.OperationService) == PluginLicenseOperations.None)
            {
                throw new LicenseRestrictionException("Method “UnprocessPayment” isn't licensed.");
            }
            // Any extension point other than None means this service belongs to an event handler,
            // and this operation is refused there.
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “UnprocessPayment” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The order is resolved before the read lock is taken, so if this lookup throws no
            // lock is held and nothing needs releasing.
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = this.GetOrderSource(order);
            // The ReadLock must be disposed on every path; the finally block below does so even
            // when GetUser or the operation throws.
            ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing();
            Brarovo.CashServer.Services.Data.IUser user;
            try
            {
                // User lookup sits inside the try so that a failure here still releases the read
                // lock.
                user = this.GetUser(credentials);
                this.Log.DebugFormat("Plugin “{0}” is calling UnprocessPayment operation", new object[]
                {
                    this.plugin.Name
                });
                // The internal overload gets the resolved user and order source; the end trace
                // line below is written only if it returns without throwing.
                this.UnprocessPayment(user, orderSource, paymentItem, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal);
                if (isTraceEnabled)
                {
                    this.Log.Trace("End method UnprocessPayment from plugin “" + this.plugin.Name + "” (" + callingGuid + ")");
                }
            }
            finally
            {
                // Releasing the lock here, not after the try, is what keeps an exception from
                // leaving it held.
                readLock.Dispose();
            }
        }

        /// <summary>
        /// Adds a donation payment to an order and returns it as an API payment item. The order,
        /// donationType and paymentType are resolved to server sources. additionalData and guest
        /// are not null-checked and are passed through, while isProcessed and donationSum go to the
        /// internal overload unchanged.
        /// </summary>
        IPaymentItem IOperationServiceInternal.AddDonation(IOrder order, IDonationType donationType, IPaymentType paymentType, IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum, ICredentials credentials, IOrderGuestItem guest)
        {
            bool isTraceEnabled = this.Log.Logger.IsEnabledFor(Level.Trace);
            string callingGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.add_donation", new Dictionary<string, object>
            {
                {
                    "brarovo.api_version",
                    "V10Preview1"
                },
                {
                    "brarovo.plugin.name",
                    this.plugin.Name
                },
                {
                    "brarovo.plugin.version",
                    this.plugin.Version
                }
            });
            if (isTraceEnabled)
            {
                // Besides ids, the raw isProcessed flag, donationSum and additionalData's
                // formatted text are logged, so the trace shows exactly what amount the plugin
                // asked for.
                this.Log.Trace(string.Format("Start method AddDonation from plugin “{0}” with argument(s) order=\"{1}\" donationType=\"{2}\" paymentType=\"{3}\" additionalData=\"{4}\" isProcessed=\"{5}\" donationSum=\"{6}\" guest=\"{7}\" ({8})", new object[]
                {
                    this.plugin.Name,
                    (order != null) ? new Guid?(order.Id) : null,
                    (donationType != null) ? new Guid?(donationType.Id) : null,
                    (paymentType != null) ? new Guid?(paymentType.Id) : null,
                    additionalData,
                    isProcessed,
                    donationSum,
                    (guest != null) ? new Guid?(guest.Id) : null,
                    callingGuid
                }));
            }
            // Checks run in the order credentials, order, donationType, paymentType; the first
            // null found decides which parameter name the exception carries.
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (donationType == null)
            {
                throw new ArgumentNullException("donationType");
            }
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }
            if ((this.plugin.AllowedOperations & PluginLicenseOperations.OperationService) == PluginLicenseOperations.None)
            {
                throw new LicenseRestrictionException("Method “AddDonation” isn't licensed.");
            }
            // Unlike most methods here, AddDonation is also allowed from an event handler whose
            // extensionPoint includes the UpdatePayment flag. For example, None passes;
            // UpdatePayment combined with another flag passes because the AND is non-zero; a point
            // without UpdatePayment fails, and its value is written into the message.
            if (this.extensionPoint != ExtensionPoints.None && (this.extensionPoint & ExtensionPoints.UpdatePayment) == ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “AddDonation” cannot be called using operation service of {0} event handler.", this.extensionPoint));
            }
            // The three lookups run before the lock in the order order, donation type, payment
            // type; if one throws, the later ones are never made.
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = this.GetOrderSource(order);
            Brarovo.CashServer.Services.Data.IDonationType donationTypeSource = this.GetDonationTypeSource(donationType);
            Brarovo.CashServer.Services.Data.IPaymentType paymentTypeSource = this.GetPaymentTypeSource(paymentType);
            ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing();
            Brarovo.CashServer.Services.Data.IUser user;
            // result is declared outside the try so it can be returned after the finally has
            // released the lock.
            IPaymentItem result;
            try
            {
                user = this.GetUser(credentials);
                this.Log.DebugFormat("Plugin “{0}” is calling AddDonation operation", new object[]
                {
                    this.plugin.Name
                });
                // The internal result is turned back into an API payment item by a new Projector,
                // which also receives orderSource; the returned object is both traced and handed
                // back to the plugin.
                IPaymentItem paymentItem = new Projector().CreateFrom(this.AddDonation(user, orderSource, donationTypeSource, paymentTypeSource, additionalData, isProcessed, donationSum, guest), orderSource);
                if (isTraceEnabled)
                {
                    // The end line formats the projected payment item itself rather than an id, so
                    // its text depends on that object's string form.
                    this.Log.Trace(string.Format("End method AddDonation from plugin “{0}” with {1} ({2})", this.plugin.Name, paymentItem, callingGuid));
                }
                result = paymentItem;
            }
            finally
            {
                readLock.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Removes a donation payment from an order for the user behind credentials. The order is
        /// resolved to its server source and paymentItem is passed as given. The call needs the
        /// OperationService licence flag and the default operation service.
        /// </summary>
        void IOperationServiceInternal.DeleteDonation(IOrder order, IPaymentItem paymentItem, ICredentials credentials)
        {
            bool isTraceEnabled = this.Log.Logger.IsEnabledFor(Level.Trace);
            string callingGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.delete_donation", new Dictionary<string, object>
            {
                {
                    "brarovo.api_version",
                    "V10Preview1"
                },
                {
                    "brarovo.plugin.name",
                    this.plugin.Name
                },
                {
                    "brarovo.plugin.version",
                    this.plugin.Version
                }
            });
            if (isTraceEnabled)
            {
                this.Log.Trace(string.Format("Start method DeleteDonation from plugin “{0}” with argument(s) order=\"{1}\" paymentItem=\"{2}\" ({3})", new object[]
                {
                    this.plugin.Name,
                    (order != null) ? new Guid?(order.Id) : null,
                    (paymentItem != null) ? new Guid?(paymentItem.Id) : null,
                    callingGuid
                }));
            }
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (paymentItem == null)
            {
                throw new ArgumentNullException("paymentItem");
            }
            if ((this.plugin.AllowedOperations & PluginLicenseOperations.OperationService) == PluginLicenseOperations.None)
            {
                throw new LicenseRestrictionException("Method “DeleteDonation” isn't licensed.");
            }
            // Unlike AddDonation, deletion is refused from every event handler, including one for
            // UpdatePayment.
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “DeleteDonation” cannot be called using operation service of notification event handler, use default operation service.");
            }
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = this.GetOrderSource(order);
            ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing();
            Brarovo.CashServer.Services.Data.IUser user;
            try
            {
                user = this.GetUser(credentials);
                this.Log.DebugFormat("Plugin “{0}” is calling DeleteDonation operation", new object[]
                {
                    this.plugin.Name
                });
                // The end trace line follows only if deletion returns normally; an exception skips
                // it and goes straight to the finally.
                this.DeleteDonation(user, orderSource, paymentItem);
                if (isTraceEnabled)
                {
                    this.Log.Trace("End method DeleteDonation from plugin “" + this.plugin.Name + "” (" + callingGuid + ")");
                }
            }
            finally
            {
                readLock.Dispose();
            }
        }

        /// <summary>
        /// Deletes an order and hides its items from OLAP for the user behind credentials. Only the
        /// null checks and the extension point guard this method, and it consults no licence flag.
        /// </summary>
        void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(IOrder order, ICredentials credentials)
        {
            bool isTraceEnabled = this.Log.Logger.IsEnabledFor(Level.Trace);
            string callingGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.delete_order_and_hide_items_from_olap", new Dictionary<string, object>
            {
                {
                    "brarovo.api_version",
                    "V10Preview1"
                },
                {
                    "brarovo.plugin.name",
                    this.plugin.Name
                },
                {
                    "brarovo.plugin.version",
                    this.plugin.Version
                }
            });
            if (isTraceEnabled)
            {
                // Only the order id is logged, as an empty value when order is null.
                this.Log.Trace(string.Format("Start method DeleteOrderAndHideItemsFromOlap from plugin “{0}” with argument(s) order=\"{1}\" ({2})", this.plugin.Name, (order != null) ? new Guid?(order.Id) : null, callingGuid));
            }
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
            }
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = this.GetOrderSource(order);
            ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing();
            Brarovo.CashServer.Services.Data.IUser user;
            try
            {
                user = this.GetUser(credentials);
                this.Log.DebugFormat("Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", new object[]
                {
                    this.plugin.Name
                });
                // The internal overload receives the resolved user and order source; its effects
                // on OLAP are not visible from here.
                this.DeleteOrderAndHideItemsFromOlap(user, orderSource);
                if (isTraceEnabled)
                {
                    this.Log.Trace("End method DeleteOrderAndHideItemsFromOlap from plugin “" + this.plugin.Name + "” (" + callingGuid + ")");
                }
            }
            finally
            {
                readLock.Dispose();
            }
        }

        /// <summary>
        /// Cancels a new delivery with the given cancel cause and hides its items from OLAP. Like
        /// the order deletion above, it checks arguments and the extension point but no licence
        /// flag. The delivery and the cancel cause are both resolved to server sources before the
        /// lock.
        /// </summary>
        void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, ICredentials credentials)
        {
            bool isTraceEnabled = this.Log.Logger.IsEnabledFor(Level.Trace);
            string callingGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.cancel_new_delivery_and_hide_items_from_olap", new Dictionary<string, object>
            {
                {
                    "brarovo.api_version",
                    "V10Preview1"
                },
                {
                    "brarovo.plugin.name",
                    this.plugin.Name
                },
                {
                    "brarovo.plugin.version",
                    this.plugin.Version
                }
            });
            if (isTraceEnabled)
            {
                this.Log.Trace(string.Format("Start method CancelNewDeliveryAndHideItemsFromOlap from plugin “{0}” with argument(s) delivery=\"{1}\" cancelCause=\"{2}\" ({3})", new object[]
                {
                    this.plugin.Name,
                    (delivery != null) ? new Guid?(delivery.Id) : null,
                    (cancelCause != null) ? new Guid?(cancelCause.Id) : null,
                    callingGuid
                }));
            }
            // Checks run in the order credentials, delivery, cancelCause, so a missing credentials
            // object is reported before a missing delivery.
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (delivery == null)
            {
                throw new ArgumentNullException("delivery");
            }
            if (cancelCause == null)
            {
                throw new ArgumentNullException("cancelCause");
            }
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The delivery is resolved before the cancel cause, so if the delivery lookup throws
            // the cancel cause is never looked up.
            Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity deliveryOrderSource = this.GetDeliveryOrderSource(delivery);
            Brarovo.CashServer.Services.Data.IDeliveryCancelCause deliveryCancelCauseSource = this.GetDeliveryCancelCauseSource(cancelCause);
            ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing();
            Brarovo.CashServer.Services.Data.IUser user;
            try
            {
                user = this.GetUser(credentials);
                this.Log.DebugFormat("Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", new object[]
                {
                    this.plugin.Name
                });
                // Both resolved sources and the user go to the internal overload; the end trace
                // line is reached only if it does not throw.
                this.CancelNewDeliveryAndHideItemsFromOlap(user, deliveryOrderSource, deliveryCancelCauseSource);
                if (isTraceEnabled)
                {
                    this.Log.Trace("End method CancelNewDeliveryAndHideItemsFromOlap from plugin “" + this.plugin.Name + "” (" + callingGuid + ")");
                }
            }
            finally
            {
                readLock.Dispose();
            }
        }

        /// <summary>
        /// Opens a cafe session for the user behind credentials. Credentials are the only input, so
        /// nothing is resolved before the lock, but the licence and extension-point checks still
        /// apply.
        /// </summary>
        void IOperationServiceInternal.OpenCafeSession(ICredentials credentials)
        {
            bool isTraceEnabled = this.Log.Logger.IsEnabledFor(Level.Trace);
            string callingGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.open_cafe_session", new Dictionary<string, object>
            {
                {
                    "brarovo.api_version",
                    "V10Preview1"
                },
                {
                    "brarovo.plugin.name",
                    this.plugin.Name
                },
                {
                    "brarovo.plugin.version",
                    this.plugin.Version
                }
            });
            if (isTraceEnabled)
            {
                // With no entity arguments, the start line carries only the plugin name and call
                // GUID.
                this.Log.Trace("Start method OpenCafeSession from plugin “" + this.plugin.Name + "” (" + callingGuid + ")");
            }
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if ((this.plugin.AllowedOperations & PluginLicenseOperations.OperationService) == PluginLicenseOperations.None)
            {
                throw new LicenseRestrictionException("Method “OpenCafeSession” isn't licensed.");
            }
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            }
            ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing();
            Brarovo.CashServer.Services.Data.IUser user;
            try
            {
                // The user is the only input the internal overload needs; it is looked up under
                // the read lock.
                user = this.GetUser(credentials);
                this.Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", new object[]
                {
                    this.plugin.Name
                });
                this.OpenCafeSession(user);
                if (isTraceEnabled)
                {
                    this.Log.Trace("End method OpenCafeSession from plugin “" + this.plugin.Name + "” (" + callingGuid + ")");
                }
            }
            finally
            {
                readLock.Dispose();
            }
        }

        /// <summary>
        /// Closes the cafe session for the user behind credentials, with the same checks, in the
        /// same order, as OpenCafeSession.
        /// </summary>
        void IOperationServiceInternal.CloseCafeSession(ICredentials credentials)
        {
            bool isTraceEnabled = this.Log.Logger.IsEnabledFor(Level.Trace);
            string callingGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.close_cafe_session", new Dictionary<string, object>
            {
                {
                    "brarovo.api_version",
                    "V10Preview1"
                },
                {
                    "brarovo.plugin.name",
                    this.plugin.Name
                },
                {
                    "brarovo.plugin.version",
                    this.plugin.Version
                }
            });
            if (isTraceEnabled)
            {
                this.Log.Trace("Start method CloseCafeSession from plugin “" + this.plugin.Name + "” (" + callingGuid + ")");
            }
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if ((this.plugin.AllowedOperations & PluginLicenseOperations.OperationService) == PluginLicenseOperations.None)
            {
                throw new LicenseRestrictionException("Method “CloseCafeSession” isn't licensed.");
            }
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            }
            ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing();
            Brarovo.CashServer.Services.Data.IUser user;
            try
            {
                user = this.GetUser(credentials);
                this.Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", new object[]
                {
                    this.plugin.Name
                });
                // The overload receives only the user; no session object is passed, so which
                // session gets closed is decided inside it.
                this.CloseCafeSession(user);
                if (isTraceEnabled)
                {
                    this.Log.Trace("End method CloseCafeSession from plugin “" + this.plugin.Name + "” (" + callingGuid + ")");
                }
            }
            finally
            {
                readLock.Dispose();
            }
        }

        /// <summary>
        /// Returns the host terminal's cash sum for a given cafe session. No credentials are taken
        /// and GetUser is never called, so the licence and extension-point checks are the only gate
        /// besides the null check.
        /// </summary>
        decimal IOperationServiceInternal.GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
        {
            bool isTraceEnabled = this.Log.Logger.IsEnabledFor(Level.Trace);
            string callingGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminal_cafe_session_cash_sum", new Dictionary<string, object>
            {
                {
                    "brarovo.api_version",
                    "V10Preview1"
                },
                {
                    "brarovo.plugin.name",
                    this.plugin.Name
                },
                {
                    "brarovo.plugin.version",
                    this.plugin.Version
                }
            });
            if (isTraceEnabled)
            {
                this.Log.Trace(string.Format("Start method GetHostTerminalCafeSessionCashSum from plugin “{0}” with argument(s) cafeSession=\"{1}\" ({2})", this.plugin.Name, (cafeSession != null) ? new Guid?(cafeSession.Id) : null, callingGuid));
            }
            // cafeSession is the only argument, and it is checked before the licence, so a null
            // session fails even for an unlicensed plugin.
            if (cafeSession == null)
            {
                throw new ArgumentNullException("cafeSession");
            }
            if ((this.plugin.AllowedOperations & PluginLicenseOperations.OperationService) == PluginLicenseOperations.None)
            {
                throw new LicenseRestrictionException("Method “GetHostTerminalCafeSessionCashSum” isn't licensed.");
            }
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “GetHostTerminalCafeSessionCashSum” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The session is resolved to its server source before the lock, like the other lookups
            // in this file.
            Brarovo.CashServer.Services.Data.ICafeSession cafeSessionSource = this.GetCafeSessionSource(cafeSession);
            ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing();
            decimal result;
            try
            {
                this.Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalCafeSessionCashSum operation", new object[]
                {
                    this.plugin.Name
                });
                // The sum comes straight from the internal overload with no conversion; it is
                // logged as a raw decimal in the end line and returned after the lock is released.
                decimal hostTerminalCafeSessionCashSum = this.GetHostTerminalCafeSessionCashSum(cafeSessionSource);
                if (isTraceEnabled)
                {
                    this.Log.Trace(string.Format("End method GetHostTerminalCafeSessionCashSum from plugin “{0}” with {1} ({2})", this.plugin.Name, hostTerminalCafeSessionCashSum, callingGuid));
                }
                result = hostTerminalCafeSessionCashSum;
            }
            finally
            {
                readLock.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Looks up the bill printer for a restaurant section through the static PrinterService and
        /// projects the result to an API printer queue reference. section may be null; then no
        /// lookup is made and null is passed on. checkIsConfigured is forwarded unchanged. Only the
        /// extension point is tested, with no null or licence checks.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetBillPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            bool isTraceEnabled = this.Log.Logger.IsEnabledFor(Level.Trace);
            string callingGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_bill_printer", new Dictionary<string, object>
            {
                {
                    "brarovo.api_version",
                    "V10Preview1"
                },
                {
                    "brarovo.plugin.name",
                    this.plugin.Name
                },
                {
                    "brarovo.plugin.version",
                    this.plugin.Version
                }
            });
            if (isTraceEnabled)
            {
                this.Log.Trace(string.Format("Start method TryGetBillPrinter from plugin “{0}” with argument(s) section=\"{1}\" checkIsConfigured=\"{2}\" ({3})", this.plugin.Name, (section != null) ? new Guid?(section.Id) : null, checkIsConfigured, callingGuid));
            }
            // The extension point is the first and only check, so a call from an event handler
            // fails before any section lookup.
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // A null section maps to a null source instead of throwing; a non-null section is
            // resolved before the lock.
            Brarovo.CashServer.Services.Data.IRestaurantSection restaurantSectionSource = (section != null) ? this.GetRestaurantSectionSource(section) : null;
            ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing();
            IPrinterQueueRef result;
            try
            {
                this.Log.DebugFormat("Plugin “{0}” is calling TryGetBillPrinter operation", new object[]
                {
                    this.plugin.Name
                });
                // PrinterService is called statically, not through this instance, and its result
                // is wrapped by a new Projector before being traced and returned.
                IPrinterQueueRef printerQueueRef = new Projector().CreateFrom(PrinterService.TryGetBillPrinter(restaurantSectionSource, checkIsConfigured));
                if (isTraceEnabled)
                {
                    this.Log.Trace(string.Format("End method TryGetBillPrinter from plugin “{0}” with {1} ({2})", this.plugin.Name, printerQueueRef, callingGuid));
                }
                result = printerQueueRef;
            }
            finally
            {
                readLock.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Follows the same flow as TryGetBillPrinter but asks PrinterService for the document
        /// printer. section is likewise optional, checkIsConfigured is forwarded unchanged, and
        /// only the extension point is checked.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDocumentPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            bool isTraceEnabled = this.Log.Logger.IsEnabledFor(Level.Trace);
            string callingGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_document_printer", new Dictionary<string, object>
            {
                {
                    "brarovo.api_version",
                    "V10Preview1"
                },
                {
                    "brarovo.plugin.name",
                    this.plugin.Name
                },
                {
                    "brarovo.plugin.version",
                    this.plugin.Version
                }
            });
            if (isTraceEnabled)
            {
                this.Log.Trace(string.Format("Start method TryGetDocumentPrinter from plugin “{0}” with argument(s) section=\"{1}\" checkIsConfigured=\"{2}\" ({3})", this.plugin.Name, (section != null) ? new Guid?(section.Id) : null, checkIsConfigured, callingGuid));
            }
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // As with the bill printer, a null section yields a null source rather than an
            // exception.
            Brarovo.CashServer.Services.Data.IRestaurantSection restaurantSectionSource = (section != null) ? this.GetRestaurantSectionSource(section) : null;
            ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing();
            IPrinterQueueRef result;
            try
            {
                this.Log.DebugFormat("Plugin “{0}” is calling TryGetDocumentPrinter operation", new object[]
                {
                    this.plugin.Name
                });
                // The projected reference, not an id, is what the end trace line formats and what
                // the plugin receives once the lock is released.
                IPrinterQueueRef printerQueueRef = new Projector().CreateFrom(PrinterService.TryGetDocumentPrinter(restaurantSectionSource, checkIsConfigured));
                if (isTraceEnabled)
                {
                    this.Log.Trace(string.Format("End method TryGetDocumentPrinter from plugin “{0}” with {1} ({2})", this.plugin.Name, printerQueueRef, callingGuid));
                }
                result = printerQueueRef;
            }
            finally
            {
                readLock.Dispose();
            }
            return result;
        }
    }
}
