/*
 * Exposes the preliminary order, discount card, order client, payment type, selective discount,
 * client lookup and prepayment operations of the V8 plugin API, each as an explicit interface
 * implementation that forwards to a same-named or similar internal method. Every wrapper follows
 * the same path: write a start trace tagged with a fresh Guid, validate arguments and call
 * context, resolve API objects to server-side sources, open a PreventDisposing scope, record a
 * tagged metric, run the internal call, then log the end trace and return. Most wrappers convert
 * the internal result back to V8 types through a new Data.Projector. The shared plugin and
 * extensionPoint fields carry the calling plugin's identity, licence and context. The extern alias
 * lets IxteMexApiV8:: name the V8 API assembly's types apart from other IxteMex.Api types.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IBaseDiscountType = Brarovo.CashServer.Services.Data.IBaseDiscountType;
using IClientPriceCategory = Brarovo.CashServer.Services.Data.IClientPriceCategory;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using IPreliminaryOrder = IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder;
using IDiscountCard = IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountCard;
using IPriceCategory = IxteMexApiV8::IxteMex.Api.Data.Orders.IPriceCategory;
using IDiscountType = IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountType;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Common.Extensions;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using Brarovo.Telemetry;
using ICustomerEntity = Brarovo.CashServer.Services.Data.ICustomerEntity;
using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;


namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Preliminary orders
        /// <summary>
        /// Only products is null-checked; number and originName go to the internal overload
        /// unchecked, so a null there is handled or rejected further down. The internal result is
        /// turned into the V8 IPreliminaryOrder by the projector before it is returned.
        /// </summary>
        IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder(string number, string originName,
            IReadOnlyList<PreliminaryOrderItemProduct> products)
        {
            // The same Guid ends both the start and end trace lines, so entries from overlapping
            // calls can be paired. If the call throws, only the start line carries this Guid.
            var operationGuid = Guid.NewGuid();
            // The trace runs before validation, so a call with null arguments is still logged. The
            // null case is printed as "null" rather than calling Count() on a null list.
            Log.Trace($"Start method CreatePreliminaryOrder from plugin “{plugin.Name}” with argument(s) number=\"{number}\" originName=\"{originName}\" products within {(products == null ? "null" : products.Count())} items ({operationGuid})");
            if (products == null)
                throw new ArgumentNullException(nameof(products));
            // The object returned by PreventDisposing is disposed when the block exits, including
            // when the inner call or the projection throws, so the metric, the work and the
            // conversion all happen inside it.
            using (PreventDisposing())
            {
                // The metric is recorded before the operation runs, so failed calls are counted as
                // well. The tags hold the fixed API version "V8" and the calling plugin's name and
                // version.
                BrarovoMetrics.RecordWithTags("CreatePreliminaryOrder",
                    new Dictionary<string, object>
                    {
                        ["ApiVersion"] = "V8",
                        ["Plugin.name"] = plugin.Name,
                        ["Plugin.version"] = plugin.Version
                    });


                Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", plugin.Name);
                // The internal overload works on server-side entities, and the projector maps its
                // result to the V8 interface handed back to the plugin.
                var result = new Data.Projector().CreateFrom(
                    CreatePreliminaryOrder(number, originName, products));
                Log.Trace($"End method CreatePreliminaryOrder from plugin “{plugin.Name}” with {result} ({operationGuid})");
                return result;
            }
        }

        /// <summary>
        /// The order is looked up only after the null check, so a null order throws
        /// ArgumentNullException rather than failing inside the lookup.
        /// </summary>
        void IOperationServiceInternal.DeletePreliminaryOrder(IPreliminaryOrder order)
        {
            var operationGuid = Guid.NewGuid();
            Log.Trace($"Start method DeletePreliminaryOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({operationGuid})");
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // Resolution happens before the PreventDisposing scope and before the metric, so a
            // lookup that throws leaves no metric record for this call.
            var preliminaryOrderSource = GetPreliminaryOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("DeletePreliminaryOrder",
                    new Dictionary<string, object>
                    {
                        ["ApiVersion"] = "V8",
                        ["Plugin.name"] = plugin.Name,
                        ["Plugin.version"] = plugin.Version
                    });


                Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name);

                DeletePreliminaryOrder(preliminaryOrderSource);
                Log.Trace($"End method DeletePreliminaryOrder from plugin “{plugin.Name}” ({operationGuid})");
            }
        }

        /// <summary>
        /// Both order and newProducts must be non-null. newNumber and newOriginName are forwarded
        /// unchecked, even when they are null.
        /// </summary>
        void IOperationServiceInternal.ChangePreliminaryOrder(IPreliminaryOrder order, string newNumber,
            string newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
        {
            var operationGuid = Guid.NewGuid();
            Log.Trace($"Start method ChangePreliminaryOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" newNumber=\"{newNumber}\" newOriginName=\"{newOriginName}\" newProducts within {(newProducts == null ? "null" : newProducts.Count())} items ({operationGuid})");
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (newProducts == null)
                throw new ArgumentNullException(nameof(newProducts));

            // The plugin's order object is swapped for its source entity here; the internal change
            // method never sees the V8 object.
            var preliminaryOrderSource = GetPreliminaryOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("ChangePreliminaryOrder",
                    new Dictionary<string, object>
                    {
                        ["ApiVersion"] = "V8",
                        ["Plugin.name"] = plugin.Name,
                        ["Plugin.version"] = plugin.Version
                    });


                Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name);

                // The internal overload receives the resolved source plus the raw new values, and
                // nothing is returned to the plugin.
                ChangePreliminaryOrder(preliminaryOrderSource, newNumber, newOriginName, newProducts);
                Log.Trace($"End method ChangePreliminaryOrder from plugin “{plugin.Name}” ({operationGuid})");
            }
        }

        /// <summary>
        /// Takes no arguments, so there is no validation. Only the trace, the metric and the debug
        /// line wrap the internal call.
        /// </summary>
        void IOperationServiceInternal.EnablePreliminaryOrdersScreen()
        {
            var operationGuid = Guid.NewGuid();
            Log.Trace($"Start method EnablePreliminaryOrdersScreen from plugin “{plugin.Name}” ({operationGuid})");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("EnablePreliminaryOrdersScreen",
                    new Dictionary<string, object>
                    {
                        ["ApiVersion"] = "V8",
                        ["Plugin.name"] = plugin.Name,
                        ["Plugin.version"] = plugin.Version
                    });


                Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name);

                EnablePreliminaryOrdersScreen();
                Log.Trace($"End method EnablePreliminaryOrdersScreen from plugin “{plugin.Name}” ({operationGuid})");
            }
        }

        #endregion

        #region Discount cards

        /// <summary>
        /// Unlike most wrappers here, this one writes no debug "is calling" line, only the trace
        /// and the metric. Whatever the internal search returns, a match or not, goes through the
        /// projector unchanged in meaning.
        /// </summary>
        IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(string cardNumber)
        {
            var operationGuid = Guid.NewGuid();
            Log.Trace($"Start method SearchDiscountCardByNumber from plugin “{plugin.Name}” with argument(s) cardNumber=\"{cardNumber}\" ({operationGuid})");
            if (cardNumber == null)
                throw new ArgumentNullException(nameof(cardNumber));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("SearchDiscountCardByNumber",
                    new Dictionary<string, object>
                    {
                        ["ApiVersion"] = "V8",
                        ["Plugin.name"] = plugin.Name,
                        ["Plugin.version"] = plugin.Version
                    });

                var result = new Data.Projector().CreateFrom(
                    SearchDiscountCardByNumber(cardNumber));
                Log.Trace($"End method SearchDiscountCardByNumber from plugin “{plugin.Name}” with {result} ({operationGuid})");
                return result;
            }
        }

        /// <summary>
        /// priceCategory and discountType are optional, while cardNumber and ownerName are
        /// required. The call is refused when this service instance belongs to a notification event
        /// handler.
        /// </summary>
        IDiscountCard IOperationServiceInternal.CreateDiscountCard(string cardNumber, string ownerName,
            IPriceCategory priceCategory, IDiscountType discountType)
        {
            var operationGuid = Guid.NewGuid();
            Log.Trace($"Start method CreateDiscountCard from plugin “{plugin.Name}” with argument(s) cardNumber=\"{cardNumber}\" ownerName=\"{ownerName}\" priceCategory=\"{priceCategory?.Id}\" discountType=\"{discountType?.Id}\" ({operationGuid})");
            if (cardNumber == null)
                throw new ArgumentNullException(nameof(cardNumber));
            if (ownerName == null)
                throw new ArgumentNullException(nameof(ownerName));
            // extensionPoint is None only for the default operation service. Any other value means
            // a notification handler context, and the card is not created. The check comes after
            // the null checks, so null arguments are reported first.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “CreateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");

            // The lookup runs only for a supplied object. For example, if priceCategory is null,
            // priceCategorySource is null, no GetPriceCategorySource call is made, and null
            // reaches CreateDiscountCard.
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            var discountTypeSource = discountType != null ? GetDiscountTypeSource(discountType) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CreateDiscountCard",
                    new Dictionary<string, object>
                    {
                        ["ApiVersion"] = "V8",
                        ["Plugin.name"] = plugin.Name,
                        ["Plugin.version"] = plugin.Version
                    });


                Log.DebugFormat("Plugin “{0}” is calling CreateDiscountCard operation", plugin.Name);
                var result = new Data.Projector().CreateFrom(
                    CreateDiscountCard(cardNumber, ownerName, priceCategorySource, discountTypeSource));
                Log.Trace($"End method CreateDiscountCard from plugin “{plugin.Name}” with {result} ({operationGuid})");
                return result;
            }
        }

        /// <summary>
        /// The card is identified by its Guid, which is forwarded as is with no lookup in this
        /// wrapper. ownerName is the only required reference argument.
        /// </summary>
        IDiscountCard IOperationServiceInternal.UpdateDiscountCard(Guid id, string ownerName, IPriceCategory priceCategory,
            IDiscountType cardDiscountType)
        {
            var operationGuid = Guid.NewGuid();
            Log.Trace($"Start method UpdateDiscountCard from plugin “{plugin.Name}” with argument(s) id=\"{id}\" ownerName=\"{ownerName}\" priceCategory=\"{priceCategory?.Id}\" cardDiscountType=\"{cardDiscountType?.Id}\" ({operationGuid})");
            if (ownerName == null)
                throw new ArgumentNullException(nameof(ownerName));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “UpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");

            // As in CreateDiscountCard, a null price category or discount type becomes a null
            // source instead of triggering a lookup.
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            var cardDiscountTypeSource = cardDiscountType != null ? GetDiscountTypeSource(cardDiscountType) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("UpdateDiscountCard",
                    new Dictionary<string, object>
                    {
                        ["ApiVersion"] = "V8",
                        ["Plugin.name"] = plugin.Name,
                        ["Plugin.version"] = plugin.Version
                    });


                Log.DebugFormat("Plugin “{0}” is calling UpdateDiscountCard operation", plugin.Name);
                var result = new Data.Projector().CreateFrom(
                    UpdateDiscountCard(id, ownerName, priceCategorySource, cardDiscountTypeSource));
                Log.Trace($"End method UpdateDiscountCard from plugin “{plugin.Name}” with {result} ({operationGuid})");
                return result;
            }
        }

        #endregion

        /// <summary>
        /// The null checks run in a fixed order: credentials, then order, then client. If all three
        /// are null, the exception names credentials.
        /// </summary>
        bool IOperationServiceInternal.AddClientToOrder(IOrder order, IClient client, ICredentials credentials)
        {
            var operationGuid = Guid.NewGuid();
            Log.Trace($"Start method AddClientToOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" client=\"{client?.Id}\" ({operationGuid})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (client == null)
                throw new ArgumentNullException(nameof(client));

            // The order and the client are resolved to server-side sources before the scope is
            // opened, so a failed lookup throws before any metric is recorded.
            var orderSource = GetOrderSource(order);
            var clientSource = GetClientSource(client);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AddClientToOrder",
                    new Dictionary<string, object>
                    {
                        ["ApiVersion"] = "V8",
                        ["Plugin.name"] = plugin.Name,
                        ["Plugin.version"] = plugin.Version
                    });


                // The user is resolved from the credentials after the metric, so a call with
                // unusable credentials is still counted. The internal operation runs on behalf of
                // this user.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AddClientToOrder operation", plugin.Name);
                // The bool comes straight from the internal overload and is returned without
                // projection.
                var result = AddClientToOrder(user, orderSource, clientSource);
                Log.Trace($"End method AddClientToOrder from plugin “{plugin.Name}” with {result} ({operationGuid})");
                return result;
            }
        }

        /// <summary>
        /// Same validation order and resolution steps as AddClientToOrder, and the internal bool is
        /// likewise returned unchanged.
        /// </summary>
        bool IOperationServiceInternal.RemoveOrderClient(IOrder order, IClient client, ICredentials credentials)
        {
            var operationGuid = Guid.NewGuid();
            Log.Trace($"Start method RemoveOrderClient from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" client=\"{client?.Id}\" ({operationGuid})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (client == null)
                throw new ArgumentNullException(nameof(client));

            var orderSource = GetOrderSource(order);
            var clientSource = GetClientSource(client);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RemoveOrderClient",
                    new Dictionary<string, object>
                    {
                        ["ApiVersion"] = "V8",
                        ["Plugin.name"] = plugin.Name,
                        ["Plugin.version"] = plugin.Version
                    });


                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling RemoveOrderClient operation", plugin.Name);
                var result = RemoveOrderClient(user, orderSource, clientSource);
                Log.Trace($"End method RemoveOrderClient from plugin “{plugin.Name}” with {result} ({operationGuid})");
                return result;
            }
        }

        /// <summary>
        /// referrerId is a value type and is not validated here; it is forwarded directly. Only the
        /// order is null-checked and resolved.
        /// </summary>
        void IOperationServiceInternal.AddBraratroCardReferrerToOrder(IOrder order, Guid referrerId)
        {
            var operationGuid = Guid.NewGuid();
            Log.Trace($"Start method AddBraratroCardReferrerToOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" referrerId=\"{referrerId}\" ({operationGuid})");
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            // Like card creation and updates, this operation is rejected for a service instance
            // used by a notification event handler.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “AddBraratroCardReferrerToOrder” cannot be called using operation service of notification event handler, use default operation service.");

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AddBraratroCardReferrerToOrder",
                    new Dictionary<string, object>
                    {
                        ["ApiVersion"] = "V8",
                        ["Plugin.name"] = plugin.Name,
                        ["Plugin.version"] = plugin.Version
                    });


                Log.DebugFormat("Plugin “{0}” is calling AddBraratroCardReferrerToOrder operation", plugin.Name);

                AddBraratroCardReferrerToOrder(orderSource, referrerId);
                Log.Trace($"End method AddBraratroCardReferrerToOrder from plugin “{plugin.Name}” ({operationGuid})");
            }
        }

        /// <summary>
        /// paymentSystemKey must be non-null. The result is a materialised list of V8 payment
        /// types, one per entity returned by the internal method.
        /// </summary>
        IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentType> IOperationServiceInternal.GetActivePaymentTypes(string paymentSystemKey)
        {
            var operationGuid = Guid.NewGuid();
            Log.Trace($"Start method GetActivePaymentTypes from plugin “{plugin.Name}” with argument(s) paymentSystemKey=\"{paymentSystemKey}\" ({operationGuid})");
            if (paymentSystemKey == null)
                throw new ArgumentNullException(nameof(paymentSystemKey));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetActivePaymentTypes",
                    new Dictionary<string, object>
                    {
                        ["ApiVersion"] = "V8",
                        ["Plugin.name"] = plugin.Name,
                        ["Plugin.version"] = plugin.Version
                    });


                // A single projector instance is shared by the conversion of every element rather
                // than created per item.
                var projector = new Data.Projector();
                // ToList forces the lazy Select to run now, inside the PreventDisposing scope.
                // Without it, enumeration and projection would happen only when the plugin
                // iterated, after the scope had been disposed.
                var result = GetActivePaymentTypes(paymentSystemKey).Select(e => projector.CreateFrom(e)).ToList();
                // Only the item count is traced, not the items themselves.
                Log.Trace($"End method GetActivePaymentTypes from plugin “{plugin.Name}” with {result.Count} items ({operationGuid})");
                return result;
            }
        }

        /// <summary>
        /// Although this method is named TryGet, it calls GetSelectiveDiscountItemSettings and
        /// returns its result without projection. DiscountItem is passed through unresolved; only
        /// the order is mapped to its source.
        /// </summary>
        ISelectiveDiscountItemSettings IOperationServiceInternal.TryGetSelectiveDiscountItemSettings(IOrder Order, IDiscountItem DiscountItem)
        {
            var operationGuid = Guid.NewGuid();
            // DiscountItem is written via its string form rather than an Id, so the trace shows
            // whatever its ToString produces.
            Log.Trace($"Start method TryGetSelectiveDiscountItemSettings from plugin “{plugin.Name}” with argument(s) Order=\"{Order?.Id}\" DiscountItem=\"{DiscountItem}\" ({operationGuid})");
            if (Order == null)
                throw new ArgumentNullException(nameof(Order));
            if (DiscountItem == null)
                throw new ArgumentNullException(nameof(DiscountItem));

            var orderSource = GetOrderSource(Order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryGetSelectiveDiscountItemSettings",
                    new Dictionary<string, object>
                    {
                        ["ApiVersion"] = "V8",
                        ["Plugin.name"] = plugin.Name,
                        ["Plugin.version"] = plugin.Version
                    });


                var result = GetSelectiveDiscountItemSettings(orderSource, DiscountItem);
                Log.Trace($"End method TryGetSelectiveDiscountItemSettings from plugin “{plugin.Name}” with {result} ({operationGuid})");
                return result;
            }
        }

        /// <summary>
        /// credentials is checked before phone, so when both are null the exception names
        /// credentials.
        /// </summary>
        IxteMexApiV8::IxteMex.Api.Data.Brd.IClient IOperationServiceInternal.TryGetClientByPhone(string phone, IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var operationGuid = Guid.NewGuid();
            Log.Trace($"Start method TryGetClientByPhone from plugin “{plugin.Name}” with argument(s) phone=\"{phone}\" ({operationGuid})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (phone == null)
                throw new ArgumentNullException(nameof(phone));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryGetClientByPhone",
                    new Dictionary<string, object>
                    {
                        ["ApiVersion"] = "V8",
                        ["Plugin.name"] = plugin.Name,
                        ["Plugin.version"] = plugin.Version
                    });

                // The user is resolved inside the scope, and the lookup runs with that user. Its
                // result is projected to the V8 client type.
                var user = GetUser(credentials);
                var result = new Data.Projector().CreateFrom(
                    TryGetClientByPhone(user, phone));
                Log.Trace($"End method TryGetClientByPhone from plugin “{plugin.Name}” with {result} ({operationGuid})");
                return result;
            }
        }

        /// <summary>
        /// Gates run in this order: null credentials, order and paymentItem, then the licence bit,
        /// then the call context. chequeAdditionalInfo and organizationDetailsInfo are optional and
        /// forwarded even when null.
        /// </summary>
        void IOperationServiceInternal.ProcessPrepay(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem paymentItem, IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials, IxteMexApiV8::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo, IxteMexApiV8::IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo)
        {
            var operationGuid = Guid.NewGuid();
            Log.Trace($"Start method ProcessPrepay from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" paymentItem=\"{paymentItem?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" organizationDetailsInfo=\"{organizationDetailsInfo}\" ({operationGuid})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));
            // AllowedOperations is treated as a flag set. If the plugin's flags lack
            // PaymentExecuting, the bitwise AND gives 0 and the call fails with
            // LicenseRestrictionException before the context check or any lookup.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “ProcessPrepay” isn't licensed.");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “ProcessPrepay” cannot be called using operation service of notification event handler, use default operation service.");

            // Only the order is resolved to its source; paymentItem goes to the internal method as
            // the plugin's own V8 object.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("ProcessPrepay",
                    new Dictionary<string, object>
                    {
                        ["ApiVersion"] = "V8",
                        ["Plugin.name"] = plugin.Name,
                        ["Plugin.version"] = plugin.Version
                    });


                // The user is resolved after the metric and before the debug line, so the
                // prepayment is processed on behalf of the credentials' user. Nothing is returned
                // to the plugin.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ProcessPrepay operation", plugin.Name);
                ProcessPrepay(user, orderSource, paymentItem, chequeAdditionalInfo, organizationDetailsInfo);
                Log.Trace($"End method ProcessPrepay from plugin “{plugin.Name}” ({operationGuid})");
            }
        }
    }
}
