/*
 * Exposes prepay, payment reversal, donation, client lookup, order or delivery removal and cafe
 * session operations to a plugin through the V10Preview2 API, as explicit
 * IOperationServiceInternal members. Each member follows the same pipeline: record a tagged usage
 * metric, write a start trace line when trace logging is on, reject null required arguments, apply
 * the license and extension point checks that member needs, map API objects to server-side
 * sources, and call the same-named private overload inside a PreventDisposing scope. The members
 * share the plugin, extensionPoint and Log state of the partial class. Returned server objects are
 * mapped back to API objects with a new Projector before the end trace line.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using log4net.Core;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Common;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Extensions;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Implementation of IOperationServiceInternal

        /// <summary>
        /// Resolves the server-side order, then returns whatever the private
        /// GetSelectiveDiscountItemSettings overload yields for it and the discount item. Unlike
        /// the other members here, it takes no credentials, performs no GetUser lookup and has no
        /// license or extension point check. Its only preconditions are a non-null Order and
        /// DiscountItem. DiscountItem is passed through as the API object, without a source lookup.
        /// </summary>
        IxteMexApiV10::IxteMex.Api.Data.Orders.ISelectiveDiscountItemSettings IOperationServiceInternal.TryGetSelectiveDiscountItemSettings(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder Order,
            IxteMexApiV10::IxteMex.Api.Data.Orders.IDiscountItem DiscountItem)
        {
            // Read once per call, so the start and end trace lines are either both written or both
            // skipped, even if the log level changes during the call.
            var isTracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // A fresh Guid pairs the start and end trace lines of one call in interleaved logs. It
            // is generated only when tracing is on, so untraced calls do not pay for it.
            var callId = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;

            // Recorded before any validation, so calls that later throw for null arguments still
            // count in this metric. The tags identify the API version and the calling plugin's
            // name and version.
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_selective_discount_item_settings", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if(isTracingEnabled)
            {
                // Uses Order?.Id because this line runs before the null check below. A null Order
                // is logged as an empty id and then rejected.
                Log.Trace($"Start method TryGetSelectiveDiscountItemSettings from plugin “{plugin.Name}” with argument(s) Order=\"{Order?.Id}\" DiscountItem=\"{DiscountItem}\" ({callId})");
            }

            if(Order == null)
            {
                throw new ArgumentNullException(nameof(Order));
            }

            if(DiscountItem == null)
            {
                throw new ArgumentNullException(nameof(DiscountItem));
            }

            // The source lookup runs before the PreventDisposing scope is entered, so a failure
            // here propagates before the scope is ever entered.
            var sourceOrder = GetOrderSource(Order);
            // The using block disposes the scope object on every exit from the block, whether by
            // return or by exception. The scope covers the work and the end trace line.
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetSelectiveDiscountItemSettings operation", plugin.Name);
                var result = GetSelectiveDiscountItemSettings(sourceOrder, DiscountItem);

                if(isTracingEnabled)
                {
                    // Logged only on a normal return; an exception thrown above skips this line,
                    // so a start line without a matching end line marks a failed call.
                    Log.Trace($"End method TryGetSelectiveDiscountItemSettings from plugin “{plugin.Name}” with {result} ({callId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Resolves the operating user from the credentials, looks a client up by phone through the
        /// private overload, and projects the result to the API client type. The credentials are
        /// checked before the phone, so when both are null the exception names credentials. The
        /// check rejects only null, so an empty string reaches the lookup unchanged. There is no
        /// license or extension point restriction on this member.
        /// </summary>
        IxteMexApiV10::IxteMex.Api.Data.Brd.IClient IOperationServiceInternal.TryGetClientByPhone(string phone, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var isTracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_client_by_phone", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if(isTracingEnabled)
            {
                // The phone value is written to the trace log as given, before it is validated.
                Log.Trace($"Start method TryGetClientByPhone from plugin “{plugin.Name}” with argument(s) phone=\"{phone}\" ({callId})");
            }

            if(credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if(phone == null)
            {
                throw new ArgumentNullException(nameof(phone));
            }

            using(PreventDisposing())
            {
                // GetUser runs inside the scope, so a failure to resolve the credentials still
                // disposes the scope object.
                var operationUser = GetUser(credentials);
                // The private overload works with server objects. A new Projector converts its
                // result to the V10 API IClient that the plugin receives.
                var brdClient = new Projector().CreateFrom(TryGetClientByPhone(operationUser, phone));

                if(isTracingEnabled)
                {
                    Log.Trace($"End method TryGetClientByPhone from plugin “{plugin.Name}” with {brdClient} ({callId})");
                }

                return brdClient;
            }
        }

        /// <summary>
        /// Same flow as the phone lookup, keyed by card number. Credentials are validated first,
        /// then cardNumber, and only a null card number is rejected. The result is projected to the
        /// API client type the same way.
        /// </summary>
        IxteMexApiV10::IxteMex.Api.Data.Brd.IClient IOperationServiceInternal.TryGetClientByCardNumber(string cardNumber, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var isTracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_client_by_card_number", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if(isTracingEnabled)
            {
                // The card number is written to the trace log as given, before validation.
                Log.Trace($"Start method TryGetClientByCardNumber from plugin “{plugin.Name}” with argument(s) cardNumber=\"{cardNumber}\" ({callId})");
            }

            if(credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if(cardNumber == null)
            {
                throw new ArgumentNullException(nameof(cardNumber));
            }

            using(PreventDisposing())
            {
                var operationUser = GetUser(credentials);
                // The private overload's server-side result is mapped to the API client type
                // before it is returned and traced.
                var brdClient = new Projector().CreateFrom(TryGetClientByCardNumber(operationUser, cardNumber));

                if(isTracingEnabled)
                {
                    Log.Trace($"End method TryGetClientByCardNumber from plugin “{plugin.Name}” with {brdClient} ({callId})");
                }

                return brdClient;
            }
        }

        /// <summary>
        /// Performs a prepay on the resolved order for the operating user. The argument order of
        /// checks is credentials, order, paymentItem; chequeAdditionalInfo and
        /// organizationDetailsInfo are not checked and are forwarded as received. The plugin must
        /// hold the PaymentExecuting license flag, and the call must come from the default
        /// operation service, meaning extensionPoint is None.
        /// </summary>
        void IOperationServiceInternal.ProcessPrepay(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItem paymentItem, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials, IxteMexApiV10::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo, IxteMexApiV10::IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo)
        {
            var isTracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.process_prepay", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if(isTracingEnabled)
            {
                Log.Trace($"Start method ProcessPrepay from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" paymentItem=\"{paymentItem?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" organizationDetailsInfo=\"{organizationDetailsInfo}\" ({callId})");
            }

            if(credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if(order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if(paymentItem == null)
            {
                throw new ArgumentNullException(nameof(paymentItem));
            }

            // Bit test on the plugin's license flags. If AllowedOperations lacks the
            // PaymentExecuting bit, the AND yields 0 and the call is refused before any order
            // lookup.
            if((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException("Method “ProcessPrepay” isn't licensed.");
            }

            // Any non-None extensionPoint means this service instance was handed to an event
            // handler, and every such handler is refused here regardless of which flags are set.
            if(extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “ProcessPrepay” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // Only the order is mapped to its source; paymentItem is forwarded to the private
            // overload as the API object.
            var sourceOrder = GetOrderSource(order);

            using(PreventDisposing())
            {
                var operationUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ProcessPrepay operation", plugin.Name);
                // Nothing is returned; completion without an exception is the only success signal
                // to the plugin.
                ProcessPrepay(operationUser, sourceOrder, paymentItem, chequeAdditionalInfo, organizationDetailsInfo);

                if(isTracingEnabled)
                {
                    Log.Trace($"End method ProcessPrepay from plugin “{plugin.Name}” ({callId})");
                }
            }
        }

        /// <summary>
        /// Reverses a payment item on an order for the operating user. It uses the same validation
        /// order and the same license and default-service rules as ProcessPrepay.
        /// isReturnUnfiscalWhenCannotReturnFiscal is forwarded unchanged, and its effect is decided
        /// by the private overload.
        /// </summary>
        void IOperationServiceInternal.UnprocessPayment(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItem paymentItem, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials, IxteMexApiV10::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal)
        {
            var isTracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.unprocess_payment", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if(isTracingEnabled)
            {
                Log.Trace($"Start method UnprocessPayment from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" paymentItem=\"{paymentItem?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" isReturnUnfiscalWhenCannotReturnFiscal=\"{isReturnUnfiscalWhenCannotReturnFiscal}\" ({callId})");
            }

            if(credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if(order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if(paymentItem == null)
            {
                throw new ArgumentNullException(nameof(paymentItem));
            }

            // Reversal is gated by the same PaymentExecuting flag as prepay, so a plugin licensed
            // for one is licensed for the other.
            if((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException("Method “UnprocessPayment” isn't licensed.");
            }

            if(extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “UnprocessPayment” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var sourceOrder = GetOrderSource(order);

            using(PreventDisposing())
            {
                var operationUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling UnprocessPayment operation", plugin.Name);
                // paymentItem and chequeAdditionalInfo go through as API objects; only the order
                // was mapped to its source.
                UnprocessPayment(operationUser, sourceOrder, paymentItem, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal);

                if(isTracingEnabled)
                {
                    Log.Trace($"End method UnprocessPayment from plugin “{plugin.Name}” ({callId})");
                }
            }
        }

        /// <summary>
        /// Adds a donation payment to an order and returns it as an API payment item. credentials,
        /// order, donationType and paymentType are required; additionalData and guest are not
        /// checked and are forwarded unconverted, and donationSum gets no range check here. The
        /// extension point rule is looser than in the other payment members, shown below.
        /// </summary>
        IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItem IOperationServiceInternal.AddDonation(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV10::IxteMex.Api.Data.Payments.IDonationType donationType, IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentType paymentType, IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials, IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderGuestItem guest)
        {
            var isTracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.add_donation", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if(isTracingEnabled)
            {
                Log.Trace($"Start method AddDonation from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" donationType=\"{donationType?.Id}\" paymentType=\"{paymentType?.Id}\" additionalData=\"{additionalData}\" isProcessed=\"{isProcessed}\" donationSum=\"{donationSum}\" guest=\"{guest?.Id}\" ({callId})");
            }

            if(credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if(order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if(donationType == null)
            {
                throw new ArgumentNullException(nameof(donationType));
            }

            if(paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }

            if((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException("Method “AddDonation” isn't licensed.");
            }

            // The call is allowed from the default service, or from a handler whose extensionPoint
            // includes the ProcessPayment bit. For example, a value containing only ProcessPayment
            // passes, while a non-None value without that bit throws, and the message names the
            // actual extensionPoint value.
            if(extensionPoint != ExtensionPoints.None && (extensionPoint & (ExtensionPoints.ProcessPayment)) == 0L)
            {
                throw new InvalidOperationException($"Method “AddDonation” cannot be called using operation service of {extensionPoint} event handler.");
            }

            // The order, donation type and payment type are all mapped to their sources before the
            // scope opens, so an unresolvable one aborts the call before any user lookup.
            var sourceOrder = GetOrderSource(order);
            var sourceDonationType = GetDonationTypeSource(donationType);
            var sourcePaymentType = GetPaymentTypeSource(paymentType);
            using(PreventDisposing())
            {
                var operationUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AddDonation operation", plugin.Name);
                // The new payment item is projected together with sourceOrder, so the API object
                // is built in the context of the order it was added to.
                var result = new Projector().CreateFrom(AddDonation(operationUser, sourceOrder, sourceDonationType, sourcePaymentType, additionalData, isProcessed, donationSum, guest), sourceOrder);

                if(isTracingEnabled)
                {
                    Log.Trace($"End method AddDonation from plugin “{plugin.Name}” with {result} ({callId})");
                }

                return result;
            }
        }

        /// <summary>
        /// Removes a donation payment item from an order for the operating user. It requires
        /// credentials, order and paymentItem, the PaymentExecuting license flag, and the default
        /// operation service. paymentItem is passed to the private overload as the API object.
        /// </summary>
        void IOperationServiceInternal.DeleteDonation(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItem paymentItem, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var isTracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.delete_donation", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if(isTracingEnabled)
            {
                Log.Trace($"Start method DeleteDonation from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" paymentItem=\"{paymentItem?.Id}\" ({callId})");
            }

            if(credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if(order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if(paymentItem == null)
            {
                throw new ArgumentNullException(nameof(paymentItem));
            }

            if((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException("Method “DeleteDonation” isn't licensed.");
            }

            // Unlike AddDonation, deletion is refused for every non-None extensionPoint, including
            // handlers that have the ProcessPayment bit.
            if(extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “DeleteDonation” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var sourceOrder = GetOrderSource(order);
            using(PreventDisposing())
            {
                var operationUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteDonation operation", plugin.Name);
                DeleteDonation(operationUser, sourceOrder, paymentItem);

                if(isTracingEnabled)
                {
                    Log.Trace($"End method DeleteDonation from plugin “{plugin.Name}” ({callId})");
                }
            }
        }

        /// <summary>
        /// Deletes an order through the private overload for the operating user. Only credentials
        /// and order are required. There is no license flag check here, but calls from any event
        /// handler service, with a non-None extensionPoint, are refused.
        /// </summary>
        void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var isTracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.delete_order_and_hide_items_from_olap", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if(isTracingEnabled)
            {
                Log.Trace($"Start method DeleteOrderAndHideItemsFromOlap from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({callId})");
            }

            if(credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if(order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var sourceOrder = GetOrderSource(order);
            using(PreventDisposing())
            {
                var operationUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name);
                // The private overload receives the mapped order source, not the API order.
                DeleteOrderAndHideItemsFromOlap(operationUser, sourceOrder);

                if(isTracingEnabled)
                {
                    Log.Trace($"End method DeleteOrderAndHideItemsFromOlap from plugin “{plugin.Name}” ({callId})");
                }
            }
        }

        /// <summary>
        /// Cancels a delivery order with the given cancel cause through the private overload. The
        /// checks run in the order credentials, delivery, cancelCause, followed by the
        /// default-service rule. There is no license flag check.
        /// </summary>
        void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMexApiV10::IxteMex.Api.Data.Brd.IDeliveryCancelCause cancelCause, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var isTracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.cancel_new_delivery_and_hide_items_from_olap", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if(isTracingEnabled)
            {
                Log.Trace($"Start method CancelNewDeliveryAndHideItemsFromOlap from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" cancelCause=\"{cancelCause?.Id}\" ({callId})");
            }

            if(credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (delivery == null)
            {
                throw new ArgumentNullException(nameof(delivery));
            }

            if(cancelCause == null)
            {
                throw new ArgumentNullException(nameof(cancelCause));
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // A delivery uses its own source lookups, so the server-side delivery and cancel cause
            // objects are resolved separately. Both are resolved before the scope opens.
            var sourceOrder = GetDeliveryOrderSource(delivery);
            var sourceCancelCause = GetDeliveryCancelCauseSource(cancelCause);
            using(PreventDisposing())
            {
                var operationUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name);
                CancelNewDeliveryAndHideItemsFromOlap(operationUser, sourceOrder, sourceCancelCause);

                if(isTracingEnabled)
                {
                    Log.Trace($"End method CancelNewDeliveryAndHideItemsFromOlap from plugin “{plugin.Name}” ({callId})");
                }
            }
        }

        /// <summary>
        /// Opens a cafe session for the operating user. credentials is the only argument, and it
        /// must be non-null. The plugin needs the PaymentExecuting license flag, and the call must
        /// come from the default operation service.
        /// </summary>
        void IOperationServiceInternal.OpenCafeSession(IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var isTracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTracingEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.open_cafe_session", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if(isTracingEnabled)
            {
                Log.Trace($"Start method OpenCafeSession from plugin “{plugin.Name}” ({callId})");
            }

            if(credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            // The license is checked after the credentials null check, so a null credentials
            // argument is reported even for an unlicensed plugin.
            if((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException("Method “OpenCafeSession” isn't licensed.");
            }

            if(extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using(PreventDisposing())
            {
                var operationUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
                // No order or other source object is involved; the resolved user is the only input
                // to the private overload.
                OpenCafeSession(operationUser);

                if(isTracingEnabled)
                {
                    Log.Trace($"End method OpenCafeSession from plugin “{plugin.Name}” ({callId})");
                }
            }
        }

        #endregion
    }
}
