/*
 * Exposes preliminary-order, discount-card, order-client, payment-type and selective-discount
 * operations to a plugin through explicit IOperationServiceInternal members, each forwarding to a
 * same-named class member with plugin-facing objects turned into internal ones. Every member
 * follows one sequence: a fresh Guid ties its start and end trace lines together, a metric is
 * recorded with the API version and the plugin's name and version, arguments are null-checked
 * where required, plugin objects are resolved through the Get...Source helpers, and the work runs
 * inside a PreventDisposing() scope. Results going back to the plugin pass through a new
 * Data.Projector, except the boolean client results and the selective discount settings, which are
 * returned as received. Three members first refuse to run when extensionPoint is anything but
 * ExtensionPoints.None.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.PreliminaryOrders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using log4net;
using IClient = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IClient;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IClientPriceCategory = Brarovo.CashServer.Services.Data.IClientPriceCategory;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	internal sealed partial class OperationServiceInternal
		: DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region IOperationService

        #region PreliminaryOrders

        /// <summary>
        /// Returns each preliminary order yielded by the unqualified GetPreliminaryOrders() call,
        /// every one converted by a single Projector; an empty sequence gives an empty list rather
        /// than null.
        /// </summary>
        IReadOnlyList<IPreliminaryOrder> IOperationServiceInternal.GetPreliminaryOrders()
        {
            // A new Guid per call appears in both the start and end trace lines, so the pair can
            // be matched when calls from several plugins interleave in the log.
            var currentOperationGuid = Guid.NewGuid();
            var methodDescription = "GetPreliminaryOrders";

            // Recorded before any argument check, so calls that later throw ArgumentNullException
            // or InvalidOperationException are still counted; the tags carry the API version and
            // the calling plugin's name and version.
            BrarovoMetrics.RecordWithTags(methodDescription, new Dictionary<string, object>
            {
                {
                    "ApiVersion", "V10Preview1"
                },
                {
                    "Plugin.name", plugin.Name
                },
                {
                    "Plugin.version", plugin.Version
                }
            });

            Log.Trace($"Start method {methodDescription} from plugin “{plugin.Name}” ({currentOperationGuid})");
            // The disposable returned by PreventDisposing() is held for the whole call; the using
            // statement releases it even when the inner call throws, though the end trace line is
            // then never written.
            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                // The unqualified call resolves to another member of the class or its bases, not
                // to this explicit interface member, which C# reaches only through the interface,
                // so there is no recursion. ToList forces the lazy Select to run inside the
                // PreventDisposing scope; returning the bare Select would run the projection after
                // that scope ended.
                var result = GetPreliminaryOrders().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {methodDescription} from plugin “{plugin.Name}” with {result.Count} items ({currentOperationGuid})");
                return result;
            }
        }

        /// <summary>
        /// Same path as TryGetPreliminaryOrderById below; the two differ only in which inner method
        /// performs the lookup for id.
        /// </summary>
        IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id)
        {
            var currentOperationGuid = Guid.NewGuid();
            var methodDescription = "GetPreliminaryOrderById";

            BrarovoMetrics.RecordWithTags(methodDescription, new Dictionary<string, object>
            {
                {
                    "ApiVersion", "V10Preview1"
                },
                {
                    "Plugin.name", plugin.Name
                },
                {
                    "Plugin.version", plugin.Version
                }
            });

            Log.Trace($"Start method {methodDescription} from plugin “{plugin.Name}” with argument(s) id=\"{id}\" ({currentOperationGuid})");
            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                var result = projector.CreateFrom(GetPreliminaryOrderById(id));
                // Interpolating result calls its ToString, and a null value would print as empty
                // text.
                Log.Trace($"End method {methodDescription} from plugin “{plugin.Name}” with {result} ({currentOperationGuid})");
                return result;
            }
        }

        /// <summary>
        /// Forwards to the inner TryGetPreliminaryOrderById and projects whatever it returns.
        /// </summary>
        IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id)
        {
            var currentOperationGuid = Guid.NewGuid();
            var methodDescription = "TryGetPreliminaryOrderById";

            BrarovoMetrics.RecordWithTags(methodDescription, new Dictionary<string, object>
            {
                {
                    "ApiVersion", "V10Preview1"
                },
                {
                    "Plugin.name", plugin.Name
                },
                {
                    "Plugin.version", plugin.Version
                }
            });

            Log.Trace($"Start method {methodDescription} from plugin “{plugin.Name}” with argument(s) id=\"{id}\" ({currentOperationGuid})");
            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                var result = projector.CreateFrom(TryGetPreliminaryOrderById(id));
                Log.Trace($"End method {methodDescription} from plugin “{plugin.Name}” with {result} ({currentOperationGuid})");
                return result;
            }
        }

        /// <summary>
        /// Creates a preliminary order from number, originName and products and returns the
        /// projected new order. products is the one argument rejected when null; number and
        /// originName pass on as given.
        /// </summary>
        IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder(string number, string originName,
            IReadOnlyList<PreliminaryOrderItemProduct> products)
        {
            var currentOperationGuid = Guid.NewGuid();
            var methodDescription = "CreatePreliminaryOrder";

            BrarovoMetrics.RecordWithTags(methodDescription, new Dictionary<string, object>
            {
                {
                    "ApiVersion", "V10Preview1"
                },
                {
                    "Plugin.name", plugin.Name
                },
                {
                    "Plugin.version", plugin.Version
                }
            });

            // The null-safe count expression keeps this trace line from throwing, so a null
            // products list is still logged before the check below rejects it.
            Log.Trace($"Start method {methodDescription} from plugin “{plugin.Name}” with argument(s) number=\"{number}\" originName=\"{originName}\" products within {(products == null ? "null" : products.Count())} items ({currentOperationGuid})");
            if (products == null) throw new ArgumentNullException("products");
            using (PreventDisposing())
            {
                // Besides the trace lines, state-changing calls write one debug line naming the
                // plugin.
                Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", plugin.Name);
                var projector = new Data.Projector();
                var result = projector.CreateFrom(CreatePreliminaryOrder(number, originName, products));
                Log.Trace($"End method {methodDescription} from plugin “{plugin.Name}” with {result} ({currentOperationGuid})");
                return result;
            }
        }

        /// <summary>
        /// Deletes the given preliminary order after mapping it to its internal source.
        /// </summary>
        void IOperationServiceInternal.DeletePreliminaryOrder(IPreliminaryOrder order)
        {
            var currentOperationGuid = Guid.NewGuid();
            var methodDescription = "DeletePreliminaryOrder";

            BrarovoMetrics.RecordWithTags(methodDescription, new Dictionary<string, object>
            {
                {
                    "ApiVersion", "V10Preview1"
                },
                {
                    "Plugin.name", plugin.Name
                },
                {
                    "Plugin.version", plugin.Version
                }
            });

            Log.Trace($"Start method {methodDescription} from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({currentOperationGuid})");
            if (order == null) throw new ArgumentNullException("order");
            // The plugin-facing order is resolved to its internal source before the
            // PreventDisposing scope is entered, so a failing lookup never opens the scope and no
            // delete is attempted.
            var source = GetPreliminaryOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name);
                DeletePreliminaryOrder(source);
                Log.Trace($"End method {methodDescription} from plugin “{plugin.Name}” ({currentOperationGuid})");
            }
        }

        /// <summary>
        /// Replaces the number, origin name and product list of an existing preliminary order;
        /// order is checked before newProducts, so when both are null the exception names order.
        /// </summary>
        void IOperationServiceInternal.ChangePreliminaryOrder(IPreliminaryOrder order, string newNumber, string newOriginName,
            IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
        {
            var currentOperationGuid = Guid.NewGuid();
            var methodDescription = "ChangePreliminaryOrder";

            BrarovoMetrics.RecordWithTags(methodDescription, new Dictionary<string, object>
            {
                {
                    "ApiVersion", "V10Preview1"
                },
                {
                    "Plugin.name", plugin.Name
                },
                {
                    "Plugin.version", plugin.Version
                }
            });

            Log.Trace($"Start method {methodDescription} from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" newNumber=\"{newNumber}\" newOriginName=\"{newOriginName}\" newProducts within {(newProducts == null ? "null" : newProducts.Count())} items ({currentOperationGuid})");
            if (order == null) throw new ArgumentNullException("order");
            if (newProducts == null) throw new ArgumentNullException("newProducts");
            var source = GetPreliminaryOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name);
                ChangePreliminaryOrder(source, newNumber, newOriginName, newProducts);
                Log.Trace($"End method {methodDescription} from plugin “{plugin.Name}” ({currentOperationGuid})");
            }
        }

        /// <summary>
        /// Takes no arguments and returns nothing; it forwards to the inner
        /// EnablePreliminaryOrdersScreen under the usual metric, tracing and PreventDisposing
        /// scope.
        /// </summary>
        void IOperationServiceInternal.EnablePreliminaryOrdersScreen()
        {
            var currentOperationGuid = Guid.NewGuid();
            var methodDescription = "EnablePreliminaryOrdersScreen";

            BrarovoMetrics.RecordWithTags(methodDescription, new Dictionary<string, object>
            {
                {
                    "ApiVersion", "V10Preview1"
                },
                {
                    "Plugin.name", plugin.Name
                },
                {
                    "Plugin.version", plugin.Version
                }
            });

            Log.Trace($"Start method {methodDescription} from plugin “{plugin.Name}” ({currentOperationGuid})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name);
                EnablePreliminaryOrdersScreen();
                Log.Trace($"End method {methodDescription} from plugin “{plugin.Name}” ({currentOperationGuid})");
            }
        }
        
        #endregion

        #region Payments

        /// <summary>
        /// Looks up a discount card by its number and returns it projected; a null cardNumber is
        /// rejected, while an empty string is passed on unchanged.
        /// </summary>
        IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(string cardNumber)
        {
            var currentOperationGuid = Guid.NewGuid();
            var methodDescription = "SearchDiscountCardByNumber";

            BrarovoMetrics.RecordWithTags(methodDescription, new Dictionary<string, object>
            {
                {
                    "ApiVersion", "V10Preview1"
                },
                {
                    "Plugin.name", plugin.Name
                },
                {
                    "Plugin.version", plugin.Version
                }
            });

            Log.Trace($"Start method {methodDescription} from plugin “{plugin.Name}” with argument(s) cardNumber=\"{cardNumber}\" ({currentOperationGuid})");
            if (cardNumber == null) throw new ArgumentNullException("cardNumber");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SearchDiscountCardByNumber operation", plugin.Name);
                var projector = new Data.Projector();
                var result = projector.CreateFrom(SearchDiscountCardByNumber(cardNumber));
                Log.Trace($"End method {methodDescription} from plugin “{plugin.Name}” with {result} ({currentOperationGuid})");
                return result;
            }
        }

        /// <summary>
        /// Creates a discount card for cardNumber and ownerName, both required; priceCategory and
        /// discountType are optional and travel on as null when absent.
        /// </summary>
        IDiscountCard IOperationServiceInternal.CreateDiscountCard(string cardNumber, string ownerName, IPriceCategory priceCategory,
            IDiscountType discountType)
        {
            var currentOperationGuid = Guid.NewGuid();
            var methodDescription = "CreateDiscountCard";

            BrarovoMetrics.RecordWithTags(methodDescription, new Dictionary<string, object>
            {
                {
                    "ApiVersion", "V10Preview1"
                },
                {
                    "Plugin.name", plugin.Name
                },
                {
                    "Plugin.version", plugin.Version
                }
            });

            Log.Trace($"Start method {methodDescription} from plugin “{plugin.Name}” with argument(s) cardNumber=\"{cardNumber}\" ownerName=\"{ownerName}\" priceCategory=\"{priceCategory?.Id}\" discountType=\"{discountType?.Id}\" ({currentOperationGuid})");
            if (cardNumber == null) throw new ArgumentNullException("cardNumber");
            if (ownerName == null) throw new ArgumentNullException("ownerName");
            // Checked after the null checks but before any source lookup: when extensionPoint is
            // anything other than ExtensionPoints.None the call is refused, so a service handed to
            // a notification handler cannot create cards.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    "Method “CreateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // Each optional argument is resolved to its internal source only when present, so the
            // source helpers never receive null.
            var priceCat = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            var discountTypeSource = discountType != null ? GetDiscountTypeSource(discountType) : null;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CreateDiscountCard operation", plugin.Name);
                var projector = new Data.Projector();
                // Only the internal forms resolved above reach the inner CreateDiscountCard; the
                // plugin's own category and type objects stop here.
                var result = projector.CreateFrom(CreateDiscountCard(cardNumber, ownerName, priceCat, discountTypeSource));
                Log.Trace($"End method {methodDescription} from plugin “{plugin.Name}” with {result} ({currentOperationGuid})");
                return result;
            }
        }

        /// <summary>
        /// Updates the card identified by id; no card number is taken, and ownerName is the only
        /// argument that must be non-null.
        /// </summary>
        IDiscountCard IOperationServiceInternal.UpdateDiscountCard(Guid id, string ownerName, IPriceCategory priceCategory,
            IDiscountType cardDiscountType)
        {
            var currentOperationGuid = Guid.NewGuid();
            var methodDescription = "UpdateDiscountCard";

            BrarovoMetrics.RecordWithTags(methodDescription, new Dictionary<string, object>
            {
                {
                    "ApiVersion", "V10Preview1"
                },
                {
                    "Plugin.name", plugin.Name
                },
                {
                    "Plugin.version", plugin.Version
                }
            });

            Log.Trace($"Start method {methodDescription} from plugin “{plugin.Name}” with argument(s) id=\"{id}\" ownerName=\"{ownerName}\" priceCategory=\"{priceCategory?.Id}\" cardDiscountType=\"{cardDiscountType?.Id}\" ({currentOperationGuid})");
            if (ownerName == null) throw new ArgumentNullException("ownerName");
            // Same extensionPoint guard as in CreateDiscountCard, again placed before the source
            // lookups.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    "Method “UpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var priceCat = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            var discountTypeSource = cardDiscountType != null ? GetDiscountTypeSource(cardDiscountType) : null;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdateDiscountCard operation", plugin.Name);
                var projector = new Data.Projector();
                var result = projector.CreateFrom(UpdateDiscountCard(id, ownerName, priceCat, discountTypeSource));
                Log.Trace($"End method {methodDescription} from plugin “{plugin.Name}” with {result} ({currentOperationGuid})");
                return result;
            }
        }

        #endregion

        /// <summary>
        /// Attaches client to order on behalf of the user derived from credentials and returns the
        /// inner call's boolean outcome unchanged, without projection.
        /// </summary>
        bool IOperationServiceInternal.AddClientToOrder(IOrder order, IClient client, ICredentials credentials)
        {
            var currentOperationGuid = Guid.NewGuid();
            var methodDescription = "AddClientToOrder";

            BrarovoMetrics.RecordWithTags(methodDescription, new Dictionary<string, object>
            {
                {
                    "ApiVersion", "V10Preview1"
                },
                {
                    "Plugin.name", plugin.Name
                },
                {
                    "Plugin.version", plugin.Version
                }
            });

            Log.Trace($"Start method {methodDescription} from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" client=\"{client?.Id}\" ({currentOperationGuid})");
            // Checks run credentials, then order, then client, so when several are null the
            // exception names the first; credentials is never written to the start trace.
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (client == null) throw new ArgumentNullException("client");
            // Both sources are resolved outside the PreventDisposing scope, order first, so a
            // failure on either stops the call before the user lookup.
            var orderSource = GetOrderSource(order);
            var clientSource = GetClientSource(client);
            using (PreventDisposing())
            {
                // The user is resolved from credentials inside the scope, after both sources, and
                // is passed first to the inner call.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AddClientToOrder operation", plugin.Name);
                var result = AddClientToOrder(user, orderSource, clientSource);
                Log.Trace($"End method {methodDescription} from plugin “{plugin.Name}” with {result} ({currentOperationGuid})");
                return result;
            }
        }

        /// <summary>
        /// Mirror of AddClientToOrder: the same checks in the same order, then the inner
        /// RemoveOrderClient with user, order source and client source, its boolean returned as is.
        /// </summary>
        bool IOperationServiceInternal.RemoveOrderClient(IOrder order, IClient client, ICredentials credentials)
        {
            var currentOperationGuid = Guid.NewGuid();
            var methodDescription = "RemoveOrderClient";

            BrarovoMetrics.RecordWithTags(methodDescription, new Dictionary<string, object>
            {
                {
                    "ApiVersion", "V10Preview1"
                },
                {
                    "Plugin.name", plugin.Name
                },
                {
                    "Plugin.version", plugin.Version
                }
            });

            Log.Trace($"Start method {methodDescription} from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" client=\"{client?.Id}\" ({currentOperationGuid})");
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (client == null) throw new ArgumentNullException("client");
            var orderSource = GetOrderSource(order);
            var clientSource = GetClientSource(client);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling RemoveOrderClient operation", plugin.Name);
                var result = RemoveOrderClient(user, orderSource, clientSource);
                Log.Trace($"End method {methodDescription} from plugin “{plugin.Name}” with {result} ({currentOperationGuid})");
                return result;
            }
        }
        
        /// <summary>
        /// Links a referrer id to the order; referrerId is a value type and needs no null check, so
        /// Guid.Empty is passed on as given.
        /// </summary>
        void IOperationServiceInternal.AddBraratroCardReferrerToOrder(IOrder order, Guid referrerId)
        {
            var currentOperationGuid = Guid.NewGuid();
            var methodDescription = "AddBraratroCardReferrerToOrder";

            BrarovoMetrics.RecordWithTags(methodDescription, new Dictionary<string, object>
            {
                {
                    "ApiVersion", "V10Preview1"
                },
                {
                    "Plugin.name", plugin.Name
                },
                {
                    "Plugin.version", plugin.Version
                }
            });

            Log.Trace($"Start method {methodDescription} from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" referrerId=\"{referrerId}\" ({currentOperationGuid})");
            if (order == null) throw new ArgumentNullException("order");
            // Placed before GetOrderSource, so a call from a notification handler fails without
            // resolving the order at all.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    "Method “AddBraratroCardReferrerToOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddBraratroCardReferrerToOrder operation", plugin.Name);
                AddBraratroCardReferrerToOrder(orderSource, referrerId);
                Log.Trace($"End method {methodDescription} from plugin “{plugin.Name}” ({currentOperationGuid})");
            }
        }
        #endregion

        /// <summary>
        /// Lists the payment types the inner GetActivePaymentTypes yields for paymentSystemKey,
        /// each projected; the key must be non-null.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetActivePaymentTypes(string paymentSystemKey)
        {
            var currentOperationGuid = Guid.NewGuid();
            var methodDescription = "GetActivePaymentTypes";

            BrarovoMetrics.RecordWithTags(methodDescription, new Dictionary<string, object>
            {
                {
                    "ApiVersion", "V10Preview1"
                },
                {
                    "Plugin.name", plugin.Name
                },
                {
                    "Plugin.version", plugin.Version
                }
            });

            Log.Trace($"Start method {methodDescription} from plugin “{plugin.Name}” with argument(s) paymentSystemKey=\"{paymentSystemKey}\" ({currentOperationGuid})");
            if (paymentSystemKey == null) throw new ArgumentNullException("paymentSystemKey");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetActivePaymentTypes operation", plugin.Name);
                var projector = new Data.Projector();
                // As in GetPreliminaryOrders, ToList runs the projection before the
                // PreventDisposing scope ends.
                var result = GetActivePaymentTypes(paymentSystemKey).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {methodDescription} from plugin “{plugin.Name}” with {result.Count} items ({currentOperationGuid})");
                return result;
            }
        }
        
        #region ISelectiveDiscountItemsSettingsSource

        /// <summary>
        /// Returns selective discount settings for a discount item of an order. The inner
        /// GetSelectiveDiscountItemSettings result is returned without a Projector, and
        /// DiscountItem is handed on as received while only Order is resolved to its source.
        /// </summary>
        ISelectiveDiscountItemSettings IOperationServiceInternal.TryGetSelectiveDiscountItemSettings(IOrder Order,
            IDiscountItem DiscountItem)
        {
            var currentOperationGuid = Guid.NewGuid();
            var methodDescription = "TryGetSelectiveDiscountItemSettings";

            BrarovoMetrics.RecordWithTags(methodDescription, new Dictionary<string, object>
            {
                {
                    "ApiVersion", "V10Preview1"
                },
                {
                    "Plugin.name", plugin.Name
                },
                {
                    "Plugin.version", plugin.Version
                }
            });

            // DiscountItem goes into the trace through its ToString rather than an Id, unlike
            // Order; the capitalised parameter names also appear as such in the exception
            // messages.
            Log.Trace($"Start method {methodDescription} from plugin “{plugin.Name}” with argument(s) Order=\"{Order?.Id}\" DiscountItem=\"{DiscountItem}\" ({currentOperationGuid})");
            if (Order == null) throw new ArgumentNullException("Order");
            if (DiscountItem == null) throw new ArgumentNullException("DiscountItem");
            var orderSource = GetOrderSource(Order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetSelectiveDiscountItemSettings operation", plugin.Name);
                var result = GetSelectiveDiscountItemSettings(orderSource, DiscountItem);
                Log.Trace($"End method {methodDescription} from plugin “{plugin.Name}” with {result} ({currentOperationGuid})");
                return result;
            }
        }

        #endregion
    }
}
