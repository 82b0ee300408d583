/*
 * Explicit implementations of IOperationServiceInternal for the V7 plugin API, each following the
 * same pipeline. A call first writes a trace line, then checks its arguments, the plugin's license
 * flags and the extensionPoint of this service instance. It then converts the API-facing objects
 * into internal sources and opens a PreventDisposing scope. Inside that scope it records a metric,
 * resolves the user from the credentials where needed, and calls the same-named internal overload.
 * Results are mapped back to API interfaces through Data.Projector and traced. The plugin and
 * extensionPoint fields, the shared Log and BrarovoMetrics are the only state the methods share.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Attributes;
using IxteMexApiV7::IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using Brarovo.Telemetry;
using LicenseRestrictionException = IxteMexApiV7::IxteMex.Api.Exceptions.LicenseRestrictionException;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        
#pragma warning disable 618
#pragma warning disable 612
        IDiscountCard IOperationServiceInternal.UpdateDiscountCard(Guid id, string ownerName, IPriceCategory priceCategory, IDiscountType cardDiscountType)
        {
            // Trace level is read once per call and the flag is reused at the end. This keeps the
            // Start and End lines paired even if the level changes mid-call, and costs nothing
            // when trace is off.
            bool __logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            
            // A fresh Guid per call tags both the Start and End trace lines, so overlapping calls
            // from several plugins can be matched. With trace off it stays an empty string and is
            // never written.
            string __logOperationId = __logTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (__logTrace)
            {
                // Optional lookups are logged by Id through null-conditional access, so a null
                // priceCategory or cardDiscountType prints as empty instead of throwing. This line
                // runs before the argument checks, so a rejected call leaves a Start line with no
                // End line.
                Log.Trace(string.Format(@"Start method UpdateDiscountCard from plugin “{0}” with argument(s) id=""{1}"" ownerName=""{2}"" priceCategory=""{3}"" cardDiscountType=""{4}"" ({5})", plugin.Name, id, ownerName, priceCategory?.Id, cardDiscountType?.Id, __logOperationId));
            }

            // Only ownerName is mandatory. The id is passed through unchecked, so Guid.Empty
            // reaches the inner overload as is.
            if (ownerName == null) throw new ArgumentNullException("ownerName");
            // extensionPoint is None only on the default operation service. Any handler-bound
            // service, whatever its flags, is refused here before any conversion or metric.
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException(string.Format(@"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.", "UpdateDiscountCard"));

            // Null optional arguments stay null rather than being converted, so the inner overload
            // receives null sources for values that were not supplied.
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            var cardDiscountTypeSource = cardDiscountType != null ? GetDiscountTypeSource(cardDiscountType) : null;

            
            // Argument conversion runs before this scope, so a failure there records no metric.
            // The scope covers the metric, the inner call and the End trace, and the using
            // releases it even when the inner call throws.
            using (PreventDisposing())
            {
                // One counter event per call, tagged with the fixed API version "V7" and the
                // calling plugin's name and version. It is recorded before the operation runs, so
                // failed operations are counted too.
                BrarovoMetrics.RecordWithTags("brarovo.api.update_discount_card", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V7"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                Log.DebugFormat(@"Plugin “{0}” is calling {1} operation", plugin.Name, "UpdateDiscountCard");
                // The inner overload works on internal sources. Projector maps its return value
                // back to the API-facing type, and the cast requires that projection to yield an
                // IDiscountCard.
                var __result = (IDiscountCard)new Data.Projector().CreateFrom(UpdateDiscountCard(id, ownerName, priceCategorySource, cardDiscountTypeSource));
                
                
                if (__logTrace)
                {
                    Log.Trace(string.Format(@"End method UpdateDiscountCard from plugin “{0}” with {1} ({2})", plugin.Name, __result, __logOperationId));
                }
                return __result;
            }
        }
#pragma warning restore 612
#pragma warning restore 618

#pragma warning disable 618
#pragma warning disable 612
        bool IOperationServiceInternal.AddClientToOrder(ICredentials credentials, IOrder order, IClient client)
        {
            bool __logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            
            string __logOperationId = __logTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (__logTrace)
            {
                // Credentials are left out of the trace message; only the order and client ids
                // appear, and either prints empty when null.
                Log.Trace(string.Format(@"Start method AddClientToOrder from plugin “{0}” with argument(s) order=""{1}"" client=""{2}"" ({3})", plugin.Name, order?.Id, client?.Id, __logOperationId));
            }

            // Null checks run in parameter order, so when several arguments are null the exception
            // names the first one: credentials, then order, then client.
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (client == null) throw new ArgumentNullException("client");

            // This method has no extensionPoint guard and no license check, so it can be called
            // through notification handler services as well as the default one.
            var orderSource = GetOrderSource(order);
            var clientSource = GetClientSource(client);
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.add_client_to_order", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V7"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                // The user is resolved from the credentials inside the scope and after the metric,
                // so a failed credential lookup still counts as a call.
                var userSource = GetUser(credentials);

                Log.DebugFormat(@"Plugin “{0}” is calling {1} operation", plugin.Name, "AddClientToOrder");
                // The boolean from the inner overload is returned unchanged and printed as True or
                // False in the End trace.
                var __result = AddClientToOrder(userSource, orderSource, clientSource);
                
                
                if (__logTrace)
                {
                    Log.Trace(string.Format(@"End method AddClientToOrder from plugin “{0}” with {1} ({2})", plugin.Name, __result, __logOperationId));
                }
                return __result;
            }
        }
#pragma warning restore 612
#pragma warning restore 618

#pragma warning disable 618
#pragma warning disable 612
        /// <summary>
        /// Mirrors AddClientToOrder step for step: the same three null checks, no extensionPoint
        /// guard, the user resolved inside the scope, and the boolean result returned unchanged.
        /// </summary>
        bool IOperationServiceInternal.RemoveOrderClient(ICredentials credentials, IOrder order, IClient client)
        {
            bool __logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            
            string __logOperationId = __logTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (__logTrace)
            {
                Log.Trace(string.Format(@"Start method RemoveOrderClient from plugin “{0}” with argument(s) order=""{1}"" client=""{2}"" ({3})", plugin.Name, order?.Id, client?.Id, __logOperationId));
            }

            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (client == null) throw new ArgumentNullException("client");

            var orderSource = GetOrderSource(order);
            var clientSource = GetClientSource(client);
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.remove_order_client", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V7"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                var userSource = GetUser(credentials);

                Log.DebugFormat(@"Plugin “{0}” is calling {1} operation", plugin.Name, "RemoveOrderClient");
                var __result = RemoveOrderClient(userSource, orderSource, clientSource);
                
                
                if (__logTrace)
                {
                    Log.Trace(string.Format(@"End method RemoveOrderClient from plugin “{0}” with {1} ({2})", plugin.Name, __result, __logOperationId));
                }
                return __result;
            }
        }
#pragma warning restore 612
#pragma warning restore 618

#pragma warning disable 618
#pragma warning disable 612
        void IOperationServiceInternal.AddBraratroCardReferrerToOrder(IOrder order, Guid referrerId)
        {
            bool __logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            
            string __logOperationId = __logTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (__logTrace)
            {
                Log.Trace(string.Format(@"Start method AddBraratroCardReferrerToOrder from plugin “{0}” with argument(s) order=""{1}"" referrerId=""{2}"" ({3})", plugin.Name, order?.Id, referrerId, __logOperationId));
            }

            // Only the order is checked. referrerId is a value type passed through without
            // validation, and this operation involves no credentials or user lookup.
            if (order == null) throw new ArgumentNullException("order");
            // The whole operation is refused on any handler-bound service; only the default
            // operation service may run it.
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException(string.Format(@"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.", "AddBraratroCardReferrerToOrder"));

            var orderSource = GetOrderSource(order);
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.add_braratro_card_referrer_to_order", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V7"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                Log.DebugFormat(@"Plugin “{0}” is calling {1} operation", plugin.Name, "AddBraratroCardReferrerToOrder");
                // The inner call returns nothing, so the End trace is built by concatenation with
                // no result value.
                AddBraratroCardReferrerToOrder(orderSource, referrerId);
                
                
                if (__logTrace)
                {
                    Log.Trace(@"End method AddBraratroCardReferrerToOrder from plugin “" + plugin.Name + @"” (" + __logOperationId + @")");
                }
            }
        }
#pragma warning restore 612
#pragma warning restore 618

#pragma warning disable 618
#pragma warning disable 612
        System.Collections.Generic.IReadOnlyList<IPaymentType> IOperationServiceInternal.GetActivePaymentTypes(string paymentSystemKey)
        {
            bool __logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            
            string __logOperationId = __logTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (__logTrace)
            {
                // The key is concatenated raw into the trace text. A null key therefore logs as an
                // empty string before the null check below throws.
                Log.Trace(@"Start method GetActivePaymentTypes from plugin “" + plugin.Name + @"” with argument(s) paymentSystemKey=""" + paymentSystemKey + @""" (" + __logOperationId + @")");
            }

            if (paymentSystemKey == null) throw new ArgumentNullException("paymentSystemKey");

            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_active_payment_types", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V7"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                // One projector instance is shared across all elements of the returned sequence.
                var __projector = new Data.Projector();
                // ToList forces every projection to run now, inside the PreventDisposing scope,
                // rather than lazily after it closes, and it provides Count for the trace. An
                // empty source yields an empty list and an End line saying "with 0 items".
                var __result = GetActivePaymentTypes(paymentSystemKey).Select(e => (IPaymentType)__projector.CreateFrom(e)).ToList();
                
                
                if (__logTrace)
                {
                    Log.Trace(@"End method GetActivePaymentTypes from plugin “" + plugin.Name + @"” with " + __result.Count + @" items (" + __logOperationId + @")");
                }
                return __result;
            }
        }
#pragma warning restore 612
#pragma warning restore 618

#pragma warning disable 618
#pragma warning disable 612
        ISelectiveDiscountItemSettings IOperationServiceInternal.TryGetSelectiveDiscountItemSettings(IOrder Order, IDiscountItem DiscountItem)
        {
            bool __logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            
            string __logOperationId = __logTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (__logTrace)
            {
                // DiscountItem is logged through its own string form rather than an Id, and both
                // parameters keep their capitalised names in the message.
                Log.Trace(string.Format(@"Start method TryGetSelectiveDiscountItemSettings from plugin “{0}” with argument(s) Order=""{1}"" DiscountItem=""{2}"" ({3})", plugin.Name, Order?.Id, DiscountItem, __logOperationId));
            }

            if (Order == null) throw new ArgumentNullException("Order");
            if (DiscountItem == null) throw new ArgumentNullException("DiscountItem");

            // Only the order is converted. DiscountItem is handed to the inner lookup exactly as
            // received.
            var orderSource = GetOrderSource(Order);
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.try_get_selective_discount_item_settings", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V7"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                // Unlike the other lookups, no projector and no Debug line are used here. The
                // inner result is only cast to the API interface.
                var __result = (ISelectiveDiscountItemSettings)GetSelectiveDiscountItemSettings(orderSource, DiscountItem);
                
                
                if (__logTrace)
                {
                    Log.Trace(string.Format(@"End method TryGetSelectiveDiscountItemSettings from plugin “{0}” with {1} ({2})", plugin.Name, __result, __logOperationId));
                }
                return __result;
            }
        }
#pragma warning restore 612
#pragma warning restore 618

#pragma warning disable 618
#pragma warning disable 612
        IClient IOperationServiceInternal.TryGetClientByPhone(ICredentials credentials, string phone)
        {
            bool __logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            
            string __logOperationId = __logTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (__logTrace)
            {
                // The phone number is written verbatim into the trace, while the credentials are
                // omitted.
                Log.Trace(@"Start method TryGetClientByPhone from plugin “" + plugin.Name + @"” with argument(s) phone=""" + phone + @""" (" + __logOperationId + @")");
            }

            // Only the two arguments are required; there is no extensionPoint or license guard.
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (phone == null) throw new ArgumentNullException("phone");

            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.try_get_client_by_phone", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V7"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                var userSource = GetUser(credentials);

                // Whatever the inner lookup returns for this phone is passed through the projector
                // and then cast to IClient.
                var __result = (IClient)new Data.Projector().CreateFrom(TryGetClientByPhone(userSource, phone));
                
                
                if (__logTrace)
                {
                    Log.Trace(string.Format(@"End method TryGetClientByPhone from plugin “{0}” with {1} ({2})", plugin.Name, __result, __logOperationId));
                }
                return __result;
            }
        }
#pragma warning restore 612
#pragma warning restore 618

#pragma warning disable 618
#pragma warning disable 612
        void IOperationServiceInternal.ProcessPrepay(ICredentials credentials, IOrder order, IPaymentItem paymentItem, ChequeAdditionalInfo chequeAdditionalInfo, OrganizationDetailsInfo organizationDetailsInfo)
        {
            bool __logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            
            string __logOperationId = __logTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (__logTrace)
            {
                Log.Trace(string.Format(@"Start method ProcessPrepay from plugin “{0}” with argument(s) order=""{1}"" paymentItem=""{2}"" chequeAdditionalInfo=""{3}"" organizationDetailsInfo=""{4}"" ({5})", plugin.Name, order?.Id, paymentItem?.Id, chequeAdditionalInfo, organizationDetailsInfo, __logOperationId));
            }

            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (paymentItem == null) throw new ArgumentNullException("paymentItem");
            // AllowedOperations is a flag set. If its AddProcessedPayments bit is clear, the AND
            // yields 0 and the call fails with LicenseRestrictionException. This happens after the
            // null checks and before the handler check, so an unlicensed plugin is refused even on
            // the default service.
            if ((plugin.AllowedOperations & PluginPermissions.AddProcessedPayments) == 0) throw new LicenseRestrictionException(@"Method “ProcessPrepay” isn't licensed.");
            // Prepayment runs only on the default operation service; every handler-bound instance
            // is refused.
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException(string.Format(@"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.", "ProcessPrepay"));

            // paymentItem, chequeAdditionalInfo and organizationDetailsInfo reach the inner
            // overload unconverted. The two info arguments are not null-checked, so null values
            // pass straight through.
            var orderSource = GetOrderSource(order);
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.process_prepay", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V7"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                var userSource = GetUser(credentials);

                Log.DebugFormat(@"Plugin “{0}” is calling {1} operation", plugin.Name, "ProcessPrepay");
                // The user is resolved only after the metric is recorded, so a credential failure
                // still counts an attempt.
                ProcessPrepay(userSource, orderSource, paymentItem, chequeAdditionalInfo, organizationDetailsInfo);
                
                
                if (__logTrace)
                {
                    Log.Trace(@"End method ProcessPrepay from plugin “" + plugin.Name + @"” (" + __logOperationId + @")");
                }
            }
        }
#pragma warning restore 612
#pragma warning restore 618

#pragma warning disable 618
#pragma warning disable 612
        IPaymentItem IOperationServiceInternal.AddDonation(ICredentials credentials, IOrder order, IDonationType donationType, IPaymentType paymentType, IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum)
        {
            bool __logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            
            string __logOperationId = __logTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (__logTrace)
            {
                // donationSum is logged but never range-checked here, so zero or negative sums
                // reach the inner overload unchanged.
                Log.Trace(string.Format(@"Start method AddDonation from plugin “{0}” with argument(s) order=""{1}"" donationType=""{2}"" paymentType=""{3}"" additionalData=""{4}"" isProcessed=""{5}"" donationSum=""{6}"" ({7})", plugin.Name, order?.Id, donationType?.Id, paymentType?.Id, additionalData, isProcessed, donationSum, __logOperationId));
            }

            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (donationType == null) throw new ArgumentNullException("donationType");
            if (paymentType == null) throw new ArgumentNullException("paymentType");
            // This is the same license bit that gates ProcessPrepay and DeleteDonation, so all
            // three stand or fall together.
            if ((plugin.AllowedOperations & PluginPermissions.AddProcessedPayments) == 0) throw new LicenseRestrictionException(@"Method “AddDonation” isn't licensed.");
            // Unlike the other guarded methods, handler services are allowed when their flags
            // include OnExternalPayment. A value of None passes the first test. A value with the
            // OnExternalPayment bit set makes the AND non-zero and passes. Any other non-None
            // value gives zero and throws, naming the extension point in the message.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OnExternalPayment) == 0) throw new InvalidOperationException(string.Format(@"Method “{0}” cannot be called using operation service of {1} event handler.", "AddDonation", extensionPoint));

            // The order, donation type and payment type are converted before the scope opens, so a
            // failing conversion records no metric.
            var orderSource = GetOrderSource(order);
            var donationTypeSource = GetDonationTypeSource(donationType);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.add_donation", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V7"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                var userSource = GetUser(credentials);

                Log.DebugFormat(@"Plugin “{0}” is calling {1} operation", plugin.Name, "AddDonation");
                // Besides the new payment item, the projector receives the internal order cast to
                // IBaseOrder. The cast requires the converted order to implement that interface,
                // otherwise an InvalidCastException is thrown after the donation has already been
                // added.
                var __result = (IPaymentItem)new Data.Projector().CreateFrom(AddDonation(userSource, orderSource, donationTypeSource, paymentTypeSource, additionalData, isProcessed, donationSum), (Brarovo.CashServer.Services.Data.Orders.IBaseOrder)orderSource);
                
                
                if (__logTrace)
                {
                    Log.Trace(string.Format(@"End method AddDonation from plugin “{0}” with {1} ({2})", plugin.Name, __result, __logOperationId));
                }
                return __result;
            }
        }
#pragma warning restore 612
#pragma warning restore 618

#pragma warning disable 618
#pragma warning disable 612
        void IOperationServiceInternal.DeleteDonation(ICredentials credentials, IOrder order, IPaymentItem paymentItem)
        {
            bool __logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            
            string __logOperationId = __logTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (__logTrace)
            {
                Log.Trace(string.Format(@"Start method DeleteDonation from plugin “{0}” with argument(s) order=""{1}"" paymentItem=""{2}"" ({3})", plugin.Name, order?.Id, paymentItem?.Id, __logOperationId));
            }

            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (paymentItem == null) throw new ArgumentNullException("paymentItem");
            // Deletion needs the same AddProcessedPayments bit as adding a donation.
            if ((plugin.AllowedOperations & PluginPermissions.AddProcessedPayments) == 0) throw new LicenseRestrictionException(@"Method “DeleteDonation” isn't licensed.");
            // Every handler service is refused here, unlike AddDonation. A donation added from an
            // OnExternalPayment handler therefore cannot be deleted through that same handler's
            // service.
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException(string.Format(@"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.", "DeleteDonation"));

            var orderSource = GetOrderSource(order);
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.delete_donation", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V7"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });

                var userSource = GetUser(credentials);

                Log.DebugFormat(@"Plugin “{0}” is calling {1} operation", plugin.Name, "DeleteDonation");
                // paymentItem is passed as received; the inner overload decides which donation
                // entry on the order it removes.
                DeleteDonation(userSource, orderSource, paymentItem);
                
                
                if (__logTrace)
                {
                    Log.Trace(@"End method DeleteDonation from plugin “" + plugin.Name + @"” (" + __logOperationId + @")");
                }
            }
        }
#pragma warning restore 612
#pragma warning restore 618
    }
}
