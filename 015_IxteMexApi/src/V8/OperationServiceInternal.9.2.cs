/*
 * Exposes host cash-server operations to a plugin through the V8 IOperationServiceInternal
 * contract. Each method follows the same path: it rejects null arguments, and some methods also
 * check the plugin's licence flags or the extension point the service was created for. It then
 * turns plugin-side objects into host entities and enters the PreventDisposing scope. Inside that
 * scope it records a tagged metric and delegates to the class's own same-named member. Results are
 * mapped back to V8 data objects with a Projector. The fields plugin and extensionPoint are shared
 * state read by every method.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CrossPlatformUtils;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data;
using Brarovo.Telemetry;
using Client = IxteMex.Api.V8.Data.Brd.Client;
using CommonBraratroCardDemand = IxteMex.Api.V8.Data.CommonBraratroCardDemand;
using DeliveryHistoryItem = IxteMex.Api.V8.Data.DeliveryHistoryItem;
using DiscountCard = IxteMex.Api.V8.Data.Orders.DiscountCard;
using IDiscountCard = IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountCard;
using IOrder = IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder;
using IOrderCookingItem = IxteMexApiV8::IxteMex.Api.Data.Orders.IOrderCookingItem;
using IOrderGuestItem = IxteMexApiV8::IxteMex.Api.Data.Orders.IOrderGuestItem;
using OrderGuestItem = IxteMex.Api.V8.Data.Orders.OrderGuestItem;
using Projector = IxteMex.Api.V8.Data.Projector;
using SelectiveDiscountItemSettings = IxteMex.Api.V8.Data.Orders.SelectiveDiscountItemSettings;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region System operations

            /// <summary>
            /// Takes no arguments, so there is nothing to validate. It records the call and returns
            /// the host's answer unchanged.
            /// </summary>
            bool IOperationServiceInternal.IsAllCafeSessionsOpen()
            {
                // The delegated call runs while the object returned by PreventDisposing is held.
                // The scope ends on return or on an exception.
                using (PreventDisposing())
                {
                    // A new tag dictionary is built on every call. The ApiVersion tag is fixed at
                    // "V8", and the plugin's name and version identify the caller in the metric.
                    BrarovoMetrics.RecordWithTags("IsAllCafeSessionsOpen", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    // The unqualified call binds to the class's own member with this name, not to
                    // the interface member, so it does not recurse into this method.
                    return IsAllCafeSessionsOpen();
                }
            }

            /// <summary>
            /// Same pattern as IsAllCafeSessionsOpen. The two results are separate host queries and
            /// are not derived from each other here.
            /// </summary>
            bool IOperationServiceInternal.IsAllCafeSessionsClosed()
            {
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("IsAllCafeSessionsClosed", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    return IsAllCafeSessionsClosed();
                }
            }

            /// <summary>
            /// Records the call and passes the host's configuration flag through without change.
            /// </summary>
            bool IOperationServiceInternal.IsMultiCashRegisterConfiguration()
            {
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("IsMultiCashRegisterConfiguration", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    return IsMultiCashRegisterConfiguration();
                }
            }

            /// <summary>
            /// Returns a list of lists of cooking items. How items are split into groups is decided
            /// by the delegated host method, not here.
            /// </summary>
            IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IOrder order)
            {
                // The null check runs before any conversion or metric, so a null order throws
                // without recording the call.
                if (order == null)
                    throw new ArgumentNullException(nameof(order));

                // The plugin order is converted to its host entity before the scope is entered. If
                // the conversion throws, no metric is recorded and the scope is never taken.
                var orderEntity = GetOrderSource(order);
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("GetOrderItemProductGroups", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    return GetOrderItemProductGroups(orderEntity);
                }
            }

        #endregion

        #region System operations. V4

            /// <summary>
            /// Maps every host preliminary order to its V8 representation. Any ordering of the
            /// result comes from the host list.
            /// </summary>
            IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder> IOperationServiceInternal.GetPreliminaryOrders()
            {
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("GetPreliminaryOrders", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    // One Projector instance is reused for all elements of the list instead of one
                    // per element.
                    var projector = new Projector();
                    // ToList forces the lazy Select to run inside the using block. Without it,
                    // each projection would run only when the plugin enumerated the result, which
                    // is after the scope has already ended.
                    return GetPreliminaryOrders().Select(e => projector.CreateFrom(e)).ToList();
                }
            }

            /// <summary>
            /// Projects whatever the host lookup returns. Behaviour for an unknown id is decided by
            /// the host method, which the strict name suggests may throw, unlike
            /// TryGetPreliminaryOrderById.
            /// </summary>
            IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id)
            {
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("GetPreliminaryOrderById", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    return new Projector().CreateFrom(GetPreliminaryOrderById(id));
                }
            }

            /// <summary>
            /// Passes the host's Try lookup result straight into the Projector, so a miss flows
            /// into CreateFrom rather than being handled here.
            /// </summary>
            IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id)
            {
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("TryGetPreliminaryOrderById", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    return new Projector().CreateFrom(TryGetPreliminaryOrderById(id));
                }
            }

            /// <summary>
            /// number and originName are passed through without a null check. Only the products
            /// list is required.
            /// </summary>
            IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder(
                [LocalizedDescription("PreliminaryOrderNumber_Description")] string number,
                [LocalizedDescription("PreliminaryOrderOrderName_Description")] string originName,
                [LocalizedDescription("PreliminaryOrderOrderProducts_Description")] IReadOnlyList<PreliminaryOrderItemProduct> products)
            {
                // Only the list reference is checked. Null entries inside the list are not looked
                // at here.
                if (products == null)
                    throw new ArgumentNullException(nameof(products));

                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("CreatePreliminaryOrder", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    // Mutating operations in this file also write a debug log line naming the
                    // plugin. Read-only queries such as the preliminary-order lookups do not.
                    Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", plugin.Name);
                    return new Projector().CreateFrom(CreatePreliminaryOrder(number, originName, products));
                }
            }

            /// <summary>
            /// Deletes the host preliminary order identified from the plugin object. Nothing is
            /// returned.
            /// </summary>
            void IOperationServiceInternal.DeletePreliminaryOrder([LocalizedDescription("DefaultOperationServiceDescription_PreliminaryOrder")] IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder order)
            {
                if (order == null)
                    throw new ArgumentNullException(nameof(order));

                // Despite the variable name, the result of GetPreliminaryOrderSource is passed
                // as-is to the host delete. Conversion happens before the scope and the metric.
                var orderGuid = GetPreliminaryOrderSource(order);
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("DeletePreliminaryOrder", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name);
                    DeletePreliminaryOrder(orderGuid);
                }
            }

            /// <summary>
            /// Replaces number, origin name and products of an existing preliminary order in one
            /// call. The new number and name may be null, since only order and newProducts are
            /// checked.
            /// </summary>
            void IOperationServiceInternal.ChangePreliminaryOrder(
                [LocalizedDescription("DefaultOperationServiceDescription_PreliminaryOrder")] IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder order,
                [LocalizedDescription("PreliminaryOrderNumber_Description")] string newNumber,
                [LocalizedDescription("PreliminaryOrderOrderName_Description")] string newOriginName,
                [LocalizedDescription("PreliminaryOrderOrderProducts_Description")] IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
            {
                // order is checked before newProducts. When both are null, the exception names
                // order.
                if (order == null)
                    throw new ArgumentNullException(nameof(order));

                if (newProducts == null)
                    throw new ArgumentNullException(nameof(newProducts));

                // The order is resolved before entering the scope, matching
                // DeletePreliminaryOrder.
                var orderGuid = GetPreliminaryOrderSource(order);
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("ChangePreliminaryOrder", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name);
                    ChangePreliminaryOrder(orderGuid, newNumber, newOriginName, newProducts);
                }
            }

            /// <summary>
            /// Takes no arguments. It logs and delegates to the host, with no licence or
            /// extension-point restriction.
            /// </summary>
            void IOperationServiceInternal.EnablePreliminaryOrdersScreen()
            {
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("EnablePreliminaryOrdersScreen", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name);
                    EnablePreliminaryOrdersScreen();
                }
            }
        #endregion

        #region Discounts operations

            /// <summary>
            /// Looks up a card by number and projects the host result. A miss is passed into
            /// CreateFrom as the host returns it.
            /// </summary>
            IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(
                [LocalizedDescription("SearchDiscountCardByNumber_Description")] string cardNumber)
            {
                if (cardNumber == null)
                    throw new ArgumentNullException(nameof(cardNumber));

                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("SearchDiscountCardByNumber", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    return new Projector().CreateFrom(SearchDiscountCardByNumber(cardNumber));
                }
            }

            /// <summary>
            /// Creates a discount card. Price category and discount type are optional, while card
            /// number and owner name are required.
            /// </summary>
            IDiscountCard IOperationServiceInternal.CreateDiscountCard(
                [LocalizedDescription("DiscountCard_CardNumber_Description")] string cardNumber,
                [LocalizedDescription("DiscountCard_OwnerName_Description")] string ownerName,
                [LocalizedDescription("PriceCategory_Description")] IxteMexApiV8::IxteMex.Api.Data.Orders.IPriceCategory priceCategory,
                [LocalizedDescription("DiscountCard_DiscountType_Description")] IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountType discountType)
            {
                // cardNumber is checked before ownerName. When both are null, the exception names
                // cardNumber.
                if (cardNumber == null)
                    throw new ArgumentNullException(nameof(cardNumber));
                if (ownerName == null)
                    throw new ArgumentNullException(nameof(ownerName));

                // Only a service created with ExtensionPoints.Unknown may create cards, so any
                // other extension point value is rejected before entities are resolved. The format
                // argument does not appear in the message text, so the message is the same for
                // every rejected extension point.
                if (extensionPoint != ExtensionPoints.Unknown)
                    throw new InvalidOperationException(string.Format("Method “CreateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

                // A null category or type is kept as null rather than resolved, and is handed to
                // the host create call as null.
                var priceCategoryEntity = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
                var discountTypeEntity = discountType != null ? GetDiscountTypeSource(discountType) : null;
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("CreateDiscountCard", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    Log.DebugFormat("Plugin “{0}” is calling CreateDiscountCard operation", plugin.Name);
                    return new Projector().CreateFrom(
                        CreateDiscountCard(cardNumber, ownerName, priceCategoryEntity, discountTypeEntity)
                    );
                }
            }

            /// <summary>
            /// id is not validated here. It goes straight to the host update together with the
            /// resolved optional category and type.
            /// </summary>
            IDiscountCard IOperationServiceInternal.UpdateDiscountCard(
                Guid id,
                [LocalizedDescription("DiscountCard_OwnerName_Description")] string ownerName,
                [LocalizedDescription("PriceCategory_Description")] IxteMexApiV8::IxteMex.Api.Data.Orders.IPriceCategory priceCategory,
                [LocalizedDescription("DiscountCard_DiscountType_Description")] IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountType cardDiscountType)
            {
                if (ownerName == null)
                    throw new ArgumentNullException(nameof(ownerName));

                // Same extension-point rule as CreateDiscountCard. It is checked after the
                // ownerName null check, so a null owner name throws ArgumentNullException even
                // from a notification handler.
                if (extensionPoint != ExtensionPoints.Unknown)
                    throw new InvalidOperationException(string.Format("Method “UpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

                // Optional arguments are resolved only when supplied. A null leaves the host value
                // to the delegated UpdateDiscountCard.
                var priceCategoryEntity = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
                var discountTypeEntity = cardDiscountType != null ? GetDiscountTypeSource(cardDiscountType) : null;
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("UpdateDiscountCard", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    Log.DebugFormat("Plugin “{0}” is calling UpdateDiscountCard operation", plugin.Name);
                    return new Projector().CreateFrom(
                        UpdateDiscountCard(id, ownerName, priceCategoryEntity, discountTypeEntity)
                    );
                }
            }
        #endregion

        #region Dialog operations
            /// <summary>
            /// Attaches a client to an order on behalf of the user identified by credentials. It
            /// returns the host's boolean result unchanged.
            /// </summary>
            bool IOperationServiceInternal.AddClientToOrder(
                [LocalizedDescription("DefaultOperationServiceDescription_Order")] IOrder order,
                [LocalizedDescription("DefaultOperationServiceDescription_Client")] IxteMexApiV8::IxteMex.Api.Data.Brd.IClient client,
                IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials)
            {
                // The checks run in a fixed order: credentials, then order, then client. A call
                // with all three null therefore reports credentials.
                if (credentials == null)
                    throw new ArgumentNullException(nameof(credentials));
                if (order == null)
                    throw new ArgumentNullException(nameof(order));
                if (client == null)
                    throw new ArgumentNullException(nameof(client));

                // Both conversions run before the scope. If the order conversion throws, the
                // client conversion is never attempted.
                var orderSource = GetOrderSource(order);
                var clientSource = GetClientSource(client);
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("AddClientToOrder", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    // The user is resolved from credentials inside the scope, after the metric is
                    // recorded. A failure here therefore still leaves a metric entry for the call.
                    var userSource = GetUser(credentials);
                    Log.DebugFormat("Plugin “{0}” is calling AddClientToOrder operation", plugin.Name);
                    return AddClientToOrder(userSource, orderSource, clientSource);
                }
            }

            /// <summary>
            /// Mirror of AddClientToOrder with the same check order and conversions. It delegates
            /// to the host remove and returns its boolean.
            /// </summary>
            bool IOperationServiceInternal.RemoveOrderClient(
                [LocalizedDescription("DefaultOperationServiceDescription_Order")] IOrder order,
                [LocalizedDescription("DefaultOperationServiceDescription_Client")] IxteMexApiV8::IxteMex.Api.Data.Brd.IClient client,
                IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials)
            {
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
                    BrarovoMetrics.RecordWithTags("RemoveOrderClient", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    var userSource = GetUser(credentials);
                    Log.DebugFormat("Plugin “{0}” is calling RemoveOrderClient operation", plugin.Name);
                    return RemoveOrderClient(userSource, orderSource, clientSource);
                }
            }
        #endregion

        #region Dialog operations. V3
            /// <summary>
            /// referrerId is passed through without validation. Only the order is required.
            /// </summary>
            void IOperationServiceInternal.AddBraratroCardReferrerToOrder(
                [LocalizedDescription("DefaultOperationServiceDescription_Order")] IOrder order,
                Guid referrerId)
            {
                if (order == null)
                    throw new ArgumentNullException(nameof(order));

                // The extension-point check comes after the order null check but before order
                // conversion. A notification-handler service therefore never resolves the order.
                if (extensionPoint != ExtensionPoints.Unknown)
                    throw new InvalidOperationException(string.Format("Method “AddBraratroCardReferrerToOrder” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

                var orderSource = GetOrderSource(order);
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("AddBraratroCardReferrerToOrder", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    Log.DebugFormat("Plugin “{0}” is calling AddBraratroCardReferrerToOrder operation", plugin.Name);
                    AddBraratroCardReferrerToOrder(orderSource, referrerId);
                }
            }
        #endregion

        #region Payment dialog operations

            /// <summary>
            /// Returns the active payment types for the given payment system key, projected to V8
            /// objects.
            /// </summary>
            IReadOnlyList<IPaymentType> IOperationServiceInternal.GetActivePaymentTypes(string paymentSystemKey)
            {
                if (paymentSystemKey == null)
                    throw new ArgumentNullException(nameof(paymentSystemKey));

                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("GetActivePaymentTypes", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    // A single Projector is shared by all elements. ToList materialises the
                    // projections inside the scope.
                    var projector = new Projector();
                    // Each projection is cast to IPaymentType. A projected object that does not
                    // implement it throws InvalidCastException while the list is being built.
                    return GetActivePaymentTypes(paymentSystemKey).Select(
                        e => (IPaymentType) projector.CreateFrom(e)
                    ).ToList();
                }
            }

            /// <summary>
            /// The parameter names Order and DiscountItem are capitalised as they stand. Both are
            /// required.
            /// </summary>
            IxteMexApiV8::IxteMex.Api.Data.Orders.ISelectiveDiscountItemSettings IOperationServiceInternal.TryGetSelectiveDiscountItemSettings(
                IOrder Order, IDiscountItem DiscountItem)
            {
                if (Order == null)
                    throw new ArgumentNullException(nameof(Order));
                if (DiscountItem == null)
                    throw new ArgumentNullException(nameof(DiscountItem));
                // Only the order is converted to a host entity. DiscountItem is handed to the host
                // method as the plugin-side object.
                var orderSource = GetOrderSource(Order);
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("TryGetSelectiveDiscountItemSettings", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    // The host result is returned directly, with no Projector step.
                    return GetSelectiveDiscountItemSettings(orderSource, DiscountItem);
                }
            }

            /// <summary>
            /// Looks up a client by phone for the user given by credentials and projects the host
            /// result.
            /// </summary>
            IxteMexApiV8::IxteMex.Api.Data.Brd.IClient IOperationServiceInternal.TryGetClientByPhone(string phone, IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials)
            {
                // credentials is checked before phone, so the exception names credentials when
                // both are null.
                if (credentials == null)
                    throw new ArgumentNullException(nameof(credentials));
                if (phone == null)
                    throw new ArgumentNullException(nameof(phone));
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("TryGetClientByPhone", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    // The user is resolved inside the scope, after the metric. The host lookup
                    // result then goes straight into CreateFrom.
                    var userSource = GetUser(credentials);
                    return new Projector().CreateFrom(TryGetClientByPhone(userSource, phone));
                }
            }

        #endregion

        #region Payment dialog operations. V5

            /// <summary>
            /// chequeAdditionalInfo and organizationDetailsInfo are not null-checked and are
            /// forwarded as given.
            /// </summary>
            void IOperationServiceInternal.ProcessPrepay(
                IOrder order,
                IPaymentItem paymentItem,
                IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials,
                ChequeAdditionalInfo chequeAdditionalInfo,
                OrganizationDetailsInfo organizationDetailsInfo)
            {
                if (credentials == null)
                    throw new ArgumentNullException(nameof(credentials));
                if (order == null)
                    throw new ArgumentNullException(nameof(order));
                if (paymentItem == null)
                    throw new ArgumentNullException(nameof(paymentItem));
                // Operations in this file that need the RkCrossIntegration licence flag test it
                // after the null checks and before the extension-point check. An unlicensed plugin
                // calling from a notification handler therefore gets LicenseRestrictionException,
                // not InvalidOperationException.
                if (plugin.AllowedOperations.HasFlag(AllowedOperations.RkCrossIntegration) == false)
                    throw new LicenseRestrictionException("Method “ProcessPrepay” isn't licensed.");

                // Prepay processing is allowed only through the default operation service, whose
                // extension point is Unknown.
                if (extensionPoint != ExtensionPoints.Unknown)
                    throw new InvalidOperationException(string.Format("Method “ProcessPrepay” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

                // paymentItem is not converted and reaches the host ProcessPrepay as the
                // plugin-side object. Only the order is resolved.
                var orderSource = GetOrderSource(order);
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("ProcessPrepay", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    // The user lookup happens after the metric is recorded. The debug log line is
                    // written before the delegated call, so it appears even if the host call then
                    // throws.
                    var userSource = GetUser(credentials);
                    Log.DebugFormat("Plugin “{0}” is calling ProcessPrepay operation", plugin.Name);
                    ProcessPrepay(userSource, orderSource, paymentItem, chequeAdditionalInfo, organizationDetailsInfo);
                }
            }

            /// <summary>
            /// The reverse of processing a payment. isReturnUnfiscalWhenCannotReturnFiscal is
            /// forwarded unchanged for the host to act on.
            /// </summary>
            void IOperationServiceInternal.UnprocessPayment(
                IOrder order,
                IPaymentItem paymentItem,
                IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials,
                ChequeAdditionalInfo chequeAdditionalInfo,
                bool isReturnUnfiscalWhenCannotReturnFiscal)
            {
                if (credentials == null)
                    throw new ArgumentNullException(nameof(credentials));
                if (order == null)
                    throw new ArgumentNullException(nameof(order));
                if (paymentItem == null)
                    throw new ArgumentNullException(nameof(paymentItem));
                // The licence gate and order of checks are the same as in ProcessPrepay: nulls,
                // then licence, then extension point.
                if (plugin.AllowedOperations.HasFlag(AllowedOperations.RkCrossIntegration) == false)
                    throw new LicenseRestrictionException("Method “UnprocessPayment” isn't licensed.");

                if (extensionPoint != ExtensionPoints.Unknown)
                    throw new InvalidOperationException(string.Format("Method “UnprocessPayment” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

                var orderSource = GetOrderSource(order);
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("UnprocessPayment", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    var userSource = GetUser(credentials);
                    Log.DebugFormat("Plugin “{0}” is calling UnprocessPayment operation", plugin.Name);
                    UnprocessPayment(userSource, orderSource, paymentItem, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal);
                }
            }
        #endregion

        #region Payment dialog operations. V7

            /// <summary>
            /// Adds a donation payment item to the order and returns it projected. additionalData
            /// and guest may be null because they are not checked, and donationSum is not
            /// range-checked here.
            /// </summary>
            IPaymentItem IOperationServiceInternal.AddDonation(
                IOrder order,
                [LocalizedDescription("DefaultOperationServiceDescription_DonationType")] IDonationType donationType,
                IPaymentType paymentType,
                IPaymentItemAdditionalData additionalData,
                bool isProcessed,
                decimal donationSum,
                IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials,
                IOrderGuestItem guest)
            {
                if (credentials == null)
                    throw new ArgumentNullException(nameof(credentials));
                if (order == null)
                    throw new ArgumentNullException(nameof(order));
                if (donationType == null)
                    throw new ArgumentNullException(nameof(donationType));
                if (paymentType == null)
                    throw new ArgumentNullException(nameof(paymentType));
                // The licence check runs after the four required-argument checks. For example, an
                // unlicensed plugin passing a null donationType still gets ArgumentNullException
                // first.
                if (plugin.AllowedOperations.HasFlag(AllowedOperations.RkCrossIntegration) == false)
                    throw new LicenseRestrictionException("Method “AddDonation” isn't licensed.");

                // Unlike the other guarded methods, this accepts two cases: the default service
                // (Unknown), or any extension point value that has the
                // EntitiesOperation_V2_BeforePayment flag set. Any other value is rejected, and
                // the message includes that value via {0}.
                if (extensionPoint != ExtensionPoints.Unknown && !extensionPoint.HasFlag(ExtensionPoints.EntitiesOperation_V2_BeforePayment))
                    throw new InvalidOperationException(string.Format("Method “AddDonation” cannot be called using operation service of {0} event handler.", extensionPoint));

                // Order, donation type and payment type are all resolved to host entities before
                // the scope is entered. guest and additionalData are passed through unconverted.
                var orderSource = GetOrderSource(order);
                var donationTypeSource = GetDonationTypeSource(donationType);
                var paymentTypeSource = GetPaymentTypeSource(paymentType);
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("AddDonation", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    var userSource = GetUser(credentials);
                    
                    Log.DebugFormat("Plugin “{0}” is calling AddDonation operation", plugin.Name);
                    // This CreateFrom overload also receives orderSource alongside the new payment
                    // item. The donation sum and processed flag are forwarded unchanged.
                    return new Projector().CreateFrom(AddDonation(userSource, orderSource, donationTypeSource, paymentTypeSource,
                        additionalData, isProcessed,  donationSum, guest), orderSource);
                }
            }

            /// <summary>
            /// Removes a donation payment item from the order. Like ProcessPrepay, it passes the
            /// plugin-side paymentItem without conversion.
            /// </summary>
            void IOperationServiceInternal.DeleteDonation(
                IOrder order,
                [LocalizedDescription("PaymentItem_Description")] IPaymentItem paymentItem, 
                IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials)
            {
                if (credentials == null)
                    throw new ArgumentNullException(nameof(credentials));
                if (order == null)
                    throw new ArgumentNullException(nameof(order));
                // All three arguments are required. The licence and default-service checks that
                // follow match ProcessPrepay.
                if (paymentItem == null)
                    throw new ArgumentNullException(nameof(paymentItem));
                if (plugin.AllowedOperations.HasFlag(AllowedOperations.RkCrossIntegration) == false)
                    throw new LicenseRestrictionException("Method “DeleteDonation” isn't licensed.");

                if (extensionPoint != ExtensionPoints.Unknown)
                    throw new InvalidOperationException(string.Format("Method “DeleteDonation” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

                var orderSource = GetOrderSource(order);
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("DeleteDonation", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    var userSource = GetUser(credentials);
                    Log.DebugFormat("Plugin “{0}” is calling DeleteDonation operation", plugin.Name);
                    DeleteDonation(userSource, orderSource, paymentItem);
                }
            }
        #endregion

        #region Deleting operations. V3

            /// <summary>
            /// Deletes the order through the host and hides its items from OLAP, as the host
            /// method's name states. Nothing is returned.
            /// </summary>
            void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(
                [LocalizedDescription("DefaultOperationServiceDescription_Order")] IOrder order,
                IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials
            )
            {
                if (credentials == null)
                    throw new ArgumentNullException(nameof(credentials));
                if (order == null)
                    throw new ArgumentNullException(nameof(order));

                // Allowed only through the default service. No licence flag is checked for this
                // method, unlike the payment and session operations.
                if (extensionPoint != ExtensionPoints.Unknown)
                    throw new InvalidOperationException(string.Format("Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

                var orderSource = GetOrderSource(order);
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("DeleteOrderAndHideItemsFromOlap", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    var userSource = GetUser(credentials);
                    Log.DebugFormat("Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name);
                    DeleteOrderAndHideItemsFromOlap(userSource, orderSource);
                }
            }

            /// <summary>
            /// Cancels a delivery with the given cause. All three arguments are required, checked
            /// in the order credentials, delivery, cancelCause.
            /// </summary>
            void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(
                [LocalizedDescription("DefaultOperationServiceDescription_DeliveryOrder")] IxteMexApiV8::IxteMex.Api.Data.Orders.IDeliveryOrder delivery,
                [LocalizedDescription("DefaultOperationServiceDescription_DeliveryCancelCause")] IDeliveryCancelCause cancelCause,
                IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials
            )
            {
                if (credentials == null)
                    throw new ArgumentNullException(nameof(credentials));
                if (delivery == null)
                    throw new ArgumentNullException(nameof(delivery));
                if (cancelCause == null)
                    throw new ArgumentNullException(nameof(cancelCause));

                if (extensionPoint != ExtensionPoints.Unknown)
                    throw new InvalidOperationException(string.Format("Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

                // Both the delivery and the cancel cause are converted before the scope. A failure
                // in the first conversion skips the second.
                var deliverySource = GetDeliveryOrderSource(delivery);
                var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);
                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("CancelNewDeliveryAndHideItemsFromOlap", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    var userSource = GetUser(credentials);
                    Log.DebugFormat("Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name);
                    CancelNewDeliveryAndHideItemsFromOlap(userSource, deliverySource, cancelCauseSource);
                }
            }

        #endregion

        #region Cafe sessions operations. V5

            /// <summary>
            /// Opens a cafe session as the user identified by credentials. This is the only
            /// cafe-session operation here, and it needs both the licence flag and the default
            /// service.
            /// </summary>
            void IOperationServiceInternal.OpenCafeSession(IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials)
            {
                if (credentials == null)
                    throw new ArgumentNullException(nameof(credentials));
                // Same licence gate as the payment operations. It runs after the credentials check
                // and before the extension-point check.
                if (plugin.AllowedOperations.HasFlag(AllowedOperations.RkCrossIntegration) == false)
                    throw new LicenseRestrictionException("Method “OpenCafeSession” isn't licensed.");

                if (extensionPoint != ExtensionPoints.Unknown)
                    throw new InvalidOperationException(string.Format("Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

                using (PreventDisposing())
                {
                    BrarovoMetrics.RecordWithTags("OpenCafeSession", new Dictionary<string, object> {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });
                    // The credentials are turned into a host user inside the scope, and that user
                    // is the only argument the host OpenCafeSession receives.
                    var userSource = GetUser(credentials);
                    Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
                    OpenCafeSession(userSource);
                }
            }

        #endregion
    }
}
