/*
 * Explicit V7 implementations of IOperationServiceInternal members, called by plugins and each
 * forwarding to a same-named or related member of this partial class. Every method follows one
 * sequence. It builds a trace call id only when trace logging is on and logs the start with the
 * plugin name and argument ids. It rejects null required arguments with ArgumentNullException and
 * converts API objects into service-side objects through the Get…Source helpers. Inside a
 * PreventDisposing scope it records a tagged metric, runs the inner call, and for list results
 * maps each entity through a fresh Data.Projector, then logs the end and returns.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net.Core;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Search;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Editors;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    /// <summary>
    /// Интерфейс объекта, через который передается информация из IxteMex в плагины.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        [NotNull]
        HierarchicalMenu IOperationServiceInternal.GetHierarchicalMenu()
        {
            
// Trace level is checked once per call, so that when tracing is off no GUID is created and no
// start or end message strings are built.
bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
// The call id ties the start and end trace lines of one call together; when tracing is off it
// stays empty and is never written.
string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
if (isTraceEnabled)
{
    Log.Trace("Start method GetHierarchicalMenu from plugin “" + plugin.Name + "” (" + callId + ")");
}

// The metric, the inner call and the end trace all run inside the scope returned by
// PreventDisposing, which is disposed on leaving the block, whether by return or by exception.
using (PreventDisposing())
{
    // Recorded before the inner call, so calls that later throw are still counted; the tags name
    // the API version and the calling plugin's name and version.
    BrarovoMetrics.RecordWithTags(
        "brarovo.api.get_hierarchical_menu",
        new Dictionary<string, object>
        {
            { "brarovo.api_version", "V7" },
            { "brarovo.plugin.name", plugin.Name },
            { "brarovo.plugin.version", plugin.Version }
        });


    // Because the interface member is implemented explicitly, this unqualified call binds to the
    // class's own GetHierarchicalMenu, not back to this method.
    var returnValue = GetHierarchicalMenu();
    
if (isTraceEnabled)
{
    // The result is concatenated through its ToString, so the trace shows whatever that returns,
    // not the menu contents.
    Log.Trace("End method GetHierarchicalMenu from plugin “" + plugin.Name + "” with " + returnValue + " (" + callId + ")");
}
return returnValue;
}
        }

        [NotNull, ItemNotNull]
        IReadOnlyList<IQuickMenuPage> IOperationServiceInternal.GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek)
        {
            
bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
if (isTraceEnabled)
{
    // The section is logged before the null check, as its Id or a null Guid?, so a call that is
    // about to be rejected still leaves a start line.
    Log.Trace("Start method GetQuickMenu from plugin “{0}” with argument(s) restaurantSection=\"{1}\" dayOfWeek=\"{2}\" ({3})".FormatWith(plugin.Name, (restaurantSection == null? (Guid?)null : restaurantSection.Id), dayOfWeek, callId));
}
if (restaurantSection == null)
{
    // A rejected call throws before the metric is recorded and writes no end trace line.
    throw new ArgumentNullException("restaurantSection");
}

// Conversion to the service-side section happens before entering the PreventDisposing scope, so a
// failure here is neither counted by the metric nor inside the scope.
var serviceobjectRestaurantSection = GetRestaurantSectionSource(restaurantSection);

using (PreventDisposing())
{
    BrarovoMetrics.RecordWithTags(
        "brarovo.api.get_quick_menu",
        new Dictionary<string, object>
        {
            { "brarovo.api_version", "V7" },
            { "brarovo.plugin.name", plugin.Name },
            { "brarovo.plugin.version", plugin.Version }
        });


    // The day of week is passed through unchanged alongside the converted section.
    var returnValue = GetQuickMenu(serviceobjectRestaurantSection, dayOfWeek);
    
if (isTraceEnabled)
{
    Log.Trace("End method GetQuickMenu from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, returnValue, callId));
}
return returnValue;
}
        }

        [CanBeNull]
        byte[] IOperationServiceInternal.TryGetProductMenuImage([NotNull]IProduct product)
        {
            
bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
if (isTraceEnabled)
{
    // As in the other single-argument methods, only the product Id is logged, and a null product
    // shows as a null Guid?.
    Log.Trace("Start method TryGetProductMenuImage from plugin “{0}” with argument(s) product=\"{1}\" ({2})".FormatWith(plugin.Name, (product == null? (Guid?)null : product.Id), callId));
}
if (product == null)
{
    throw new ArgumentNullException("product");
}

// The plugin's product is converted to its service-side counterpart, which the inner lookup
// requires instead of the API object.
var serviceobjectProduct = GetProductSource(product);

using (PreventDisposing())
{
    BrarovoMetrics.RecordWithTags(
        "brarovo.api.try_get_product_menu_image",
        new Dictionary<string, object>
        {
            { "brarovo.api_version", "V7" },
            { "brarovo.plugin.name", plugin.Name },
            { "brarovo.plugin.version", plugin.Version }
        });


    // The Try prefix matches the CanBeNull contract: the inner result is returned unchanged, so
    // null passes straight to the plugin.
    var returnValue = GetProductMenuImage(serviceobjectProduct);
    
if (isTraceEnabled)
{
    Log.Trace("End method TryGetProductMenuImage from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, returnValue, callId));
}
return returnValue;
}
        }

        [CanBeNull]
        byte[] IOperationServiceInternal.TryGetProductGroupMenuImage([NotNull]IProductGroup productGroup)
        {
            
bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
if (isTraceEnabled)
{
    Log.Trace("Start method TryGetProductGroupMenuImage from plugin “{0}” with argument(s) productGroup=\"{1}\" ({2})".FormatWith(plugin.Name, (productGroup == null? (Guid?)null : productGroup.Id), callId));
}
if (productGroup == null)
{
    throw new ArgumentNullException("productGroup");
}

// The group is converted with its own source helper, separate from the product one.
var serviceobjectProductGroup = GetProductGroupSource(productGroup);

using (PreventDisposing())
{
    BrarovoMetrics.RecordWithTags(
        "brarovo.api.try_get_product_group_menu_image",
        new Dictionary<string, object>
        {
            { "brarovo.api_version", "V7" },
            { "brarovo.plugin.name", plugin.Name },
            { "brarovo.plugin.version", plugin.Version }
        });


    // The same method name as for products is used here; which overload runs is chosen by the
    // static type of the converted group.
    var returnValue = GetProductMenuImage(serviceobjectProductGroup);
    
if (isTraceEnabled)
{
    Log.Trace("End method TryGetProductGroupMenuImage from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, returnValue, callId));
}
return returnValue;
}
        }

        [NotNull]
        Dictionary<IProduct, decimal> IOperationServiceInternal.GetProductsRemainingAmounts()
        {
            
bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
if (isTraceEnabled)
{
    // No arguments, so the start line is built by plain concatenation rather than FormatWith.
    Log.Trace("Start method GetProductsRemainingAmounts from plugin “" + plugin.Name + "” (" + callId + ")");
}

using (PreventDisposing())
{
    BrarovoMetrics.RecordWithTags(
        "brarovo.api.get_products_remaining_amounts",
        new Dictionary<string, object>
        {
            { "brarovo.api_version", "V7" },
            { "brarovo.plugin.name", plugin.Name },
            { "brarovo.plugin.version", plugin.Version }
        });


    var returnValue = GetProductsRemainingAmounts();
    
if (isTraceEnabled)
{
    // A Dictionary's ToString gives its type name, so the end trace records that a map was
    // returned, not the amounts in it.
    Log.Trace("End method GetProductsRemainingAmounts from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, returnValue, callId));
}
return returnValue;
}
        }

        [PublicAPI]
        bool IOperationServiceInternal.IsProductSellingRestricted([NotNull]IProduct product)
        {
            
bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
if (isTraceEnabled)
{
    Log.Trace("Start method IsProductSellingRestricted from plugin “{0}” with argument(s) product=\"{1}\" ({2})".FormatWith(plugin.Name, (product == null? (Guid?)null : product.Id), callId));
}
if (product == null)
{
    throw new ArgumentNullException("product");
}

// The product is converted after the null check; the inner check then works on the service-side
// product.
var serviceobjectProduct = GetProductSource(product);

using (PreventDisposing())
{
    BrarovoMetrics.RecordWithTags(
        "brarovo.api.is_product_selling_restricted",
        new Dictionary<string, object>
        {
            { "brarovo.api_version", "V7" },
            { "brarovo.plugin.name", plugin.Name },
            { "brarovo.plugin.version", plugin.Version }
        });


    // The bool result is returned as computed, with no further mapping.
    var returnValue = IsProductSellingRestricted(serviceobjectProduct);
    
if (isTraceEnabled)
{
    Log.Trace("End method IsProductSellingRestricted from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, returnValue, callId));
}
return returnValue;
}
        }

        [PublicAPI]
        decimal IOperationServiceInternal.GetPrice([NotNull]IProduct product, [CanBeNull]IProductSize productSize, [CanBeNull]IPriceCategory priceCategory, DateTime pricingTime)
        {
            
bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
if (isTraceEnabled)
{
    // All three ids and the pricing time are logged; optional arguments that are absent appear as
    // null Guid? values.
    Log.Trace("Start method GetPrice from plugin “{0}” with argument(s) product=\"{1}\" productSize=\"{2}\" priceCategory=\"{3}\" pricingTime=\"{4}\" ({5})".FormatWith(plugin.Name, (product == null? (Guid?)null : product.Id), (productSize == null? (Guid?)null : productSize.Id), (priceCategory == null? (Guid?)null : priceCategory.Id), pricingTime, callId));
}

// Unlike the other product methods, product is not null-checked here before conversion.
var serviceobjectProduct = GetProductSource(product);
// The size is optional: it is converted only when given, otherwise the inner GetPrice receives
// null.
Brarovo.CashServer.Services.Data.IProductSize serviceobjectProductSize = productSize != null ? GetProductSizeSource(productSize) : null;
// The price category follows the same rule, converted only when present into the service's client
// price category type, else null.
Brarovo.CashServer.Services.Data.IClientPriceCategory serviceobjectPriceCategory = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

using (PreventDisposing())
{
    BrarovoMetrics.RecordWithTags(
        "brarovo.api.get_price",
        new Dictionary<string, object>
        {
            { "brarovo.api_version", "V7" },
            { "brarovo.plugin.name", plugin.Name },
            { "brarovo.plugin.version", plugin.Version }
        });


    // The pricing time is passed unchanged, so the price is resolved for that moment rather than
    // the current time.
    var returnValue = GetPrice(serviceobjectProduct, serviceobjectProductSize, serviceobjectPriceCategory, pricingTime);
    
if (isTraceEnabled)
{
    Log.Trace("End method GetPrice from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, returnValue, callId));
}
return returnValue;
}
        }

        [PublicAPI]
        [NotNull, ItemNotNull]
        IReadOnlyList<IStreet> IOperationServiceInternal.GetAllStreets()
        {
            
bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
if (isTraceEnabled)
{
    Log.Trace("Start method GetAllStreets from plugin “" + plugin.Name + "” (" + callId + ")");
}

using (PreventDisposing())
{
    BrarovoMetrics.RecordWithTags(
        "brarovo.api.get_all_streets",
        new Dictionary<string, object>
        {
            { "brarovo.api_version", "V7" },
            { "brarovo.plugin.name", plugin.Name },
            { "brarovo.plugin.version", plugin.Version }
        });

// A new projector per call maps each service-side street entity into the plugin-facing IStreet.
var projector = new Data.Projector();
// ToList forces the whole projection to run inside the PreventDisposing scope and gives the Count
// used in the end trace; the List is returned as IReadOnlyList.
var returnValue = Services.CommonEntities.GetAllStreets().Select(e => projector.CreateFrom(e)).ToList();
    
if (isTraceEnabled)
{
    // List results log only their item count, keeping trace lines short for large collections.
    Log.Trace("End method GetAllStreets from plugin “{0}” with {1} items ({2})".FormatWith(plugin.Name, returnValue.Count, callId));
}
return returnValue;
}
        }

        [PublicAPI]
        [NotNull, ItemNotNull]
        IReadOnlyList<IStreet> IOperationServiceInternal.GetActiveStreets()
        {
            
bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
if (isTraceEnabled)
{
    Log.Trace("Start method GetActiveStreets from plugin “" + plugin.Name + "” (" + callId + ")");
}

using (PreventDisposing())
{
    BrarovoMetrics.RecordWithTags(
        "brarovo.api.get_active_streets",
        new Dictionary<string, object>
        {
            { "brarovo.api_version", "V7" },
            { "brarovo.plugin.name", plugin.Name },
            { "brarovo.plugin.version", plugin.Version }
        });

var projector = new Data.Projector();
// Active streets come from the Streets service's not-deleted set, while GetAllStreets reads
// CommonEntities, so the two lists can differ by deleted entries.
var returnValue = Services.Streets.GetAllNotDeleted().Select(e => projector.CreateFrom(e)).ToList();
    
if (isTraceEnabled)
{
    Log.Trace("End method GetActiveStreets from plugin “{0}” with {1} items ({2})".FormatWith(plugin.Name, returnValue.Count, callId));
}
return returnValue;
}
        }

        [PublicAPI]
        [NotNull, ItemNotNull]
        IReadOnlyList<IStreet> IOperationServiceInternal.SearchStreets([NotNull]string query, SearchType searchType, StreetFields fields, [CanBeNull, ItemNotNull]IReadOnlyList<ICity> cities)
        {
            
bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
if (isTraceEnabled)
{
    // The cities list is logged only as its item count, or the text "null" when none is given.
    Log.Trace("Start method SearchStreets from plugin “{0}” with argument(s) query=\"{1}\" searchType=\"{2}\" fields=\"{3}\" cities within {4} items ({5})".FormatWith(plugin.Name, query, searchType, fields, cities == null? "null":cities.Count.ToString(), callId));
}
if (query == null)
{
    throw new ArgumentNullException("query");
}

// A null cities list stays null instead of becoming empty, so the search receives no city filter;
// each listed city is converted one by one.
var serviceobjectCities = cities != null ? cities.Select(o => GetCitySource(o)).ToList() : null;

using (PreventDisposing())
{
    BrarovoMetrics.RecordWithTags(
        "brarovo.api.search_streets",
        new Dictionary<string, object>
        {
            { "brarovo.api_version", "V7" },
            { "brarovo.plugin.name", plugin.Name },
            { "brarovo.plugin.version", plugin.Version }
        });

var projector = new Data.Projector();
// Search results are materialized and projected inside the scope, as with the plain street lists.
var returnValue = SearchStreets(query, searchType, fields, serviceobjectCities).Select(e => projector.CreateFrom(e)).ToList();
    
if (isTraceEnabled)
{
    Log.Trace("End method SearchStreets from plugin “{0}” with {1} items ({2})".FormatWith(plugin.Name, returnValue.Count, callId));
}
return returnValue;
}
        }

        [PublicAPI]
        [NotNull, ItemNotNull]
        IReadOnlyList<IClient> IOperationServiceInternal.SearchClients([NotNull]ICredentials credentials, [NotNull]string query, SearchType searchType, ClientFields fields)
        {
            
bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
if (isTraceEnabled)
{
    // Credentials are never written to the trace; only the query parameters are.
    Log.Trace("Start method SearchClients from plugin “{0}” with argument(s) query=\"{1}\" searchType=\"{2}\" fields=\"{3}\" ({4})".FormatWith(plugin.Name, query, searchType, fields, callId));
}
if (credentials == null)
{
    throw new ArgumentNullException("credentials");
}
if (query == null)
{
    throw new ArgumentNullException("query");
}

using (PreventDisposing())
{
    BrarovoMetrics.RecordWithTags(
        "brarovo.api.search_clients",
        new Dictionary<string, object>
        {
            { "brarovo.api_version", "V7" },
            { "brarovo.plugin.name", plugin.Name },
            { "brarovo.plugin.version", plugin.Version }
        });

    // Unlike the argument conversions in other methods, the user is resolved inside the scope,
    // after the metric is recorded, so a credentials failure is still counted.
    var user = GetUser(credentials);
    // This debug line is written whenever debug logging is enabled, independent of the trace check
    // above.
    Log.DebugFormat("Plugin “{0}” is calling SearchClients operation", plugin.Name);
    var projector = new Data.Projector();
// The plugin-facing SearchClients maps onto the class's SearchCustomers, which also receives the
// resolved user.
var returnValue = SearchCustomers(user, query, searchType, fields).Select(e => projector.CreateFrom(e)).ToList();
    
if (isTraceEnabled)
{
    Log.Trace("End method SearchClients from plugin “{0}” with {1} items ({2})".FormatWith(plugin.Name, returnValue.Count, callId));
}
return returnValue;
}
        }

        [PublicAPI]
        [NotNull, ItemNotNull]
        IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductScaleSizes([NotNull]IProductScale productScale)
        {
            
bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
if (isTraceEnabled)
{
    Log.Trace("Start method GetProductScaleSizes from plugin “{0}” with argument(s) productScale=\"{1}\" ({2})".FormatWith(plugin.Name, (productScale == null? (Guid?)null : productScale.Id), callId));
}
if (productScale == null)
{
    throw new ArgumentNullException("productScale");
}

// The scale is converted before the scope, so an unknown scale fails before any metric is
// recorded.
var serviceobjectProductScale = GetProductScaleSource(productScale);

using (PreventDisposing())
{
    BrarovoMetrics.RecordWithTags(
        "brarovo.api.get_product_scale_sizes",
        new Dictionary<string, object>
        {
            { "brarovo.api_version", "V7" },
            { "brarovo.plugin.name", plugin.Name },
            { "brarovo.plugin.version", plugin.Version }
        });

var projector = new Data.Projector();
// Each size in the scale is projected into an API IProductSize.
var returnValue = GetProductScaleSizes(serviceobjectProductScale).Select(e => projector.CreateFrom(e)).ToList();
    
if (isTraceEnabled)
{
    Log.Trace("End method GetProductScaleSizes from plugin “{0}” with {1} items ({2})".FormatWith(plugin.Name, returnValue.Count, callId));
}
return returnValue;
}
        }

        [NotNull, ItemNotNull]
        IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetRelatedDeliveryOrders([NotNull] IDeliveryOrder delivery)
        {
            
bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
if (isTraceEnabled)
{
    Log.Trace("Start method GetRelatedDeliveryOrders from plugin “{0}” with argument(s) delivery=\"{1}\" ({2})".FormatWith(plugin.Name, (delivery == null? (Guid?)null : delivery.Id), callId));
}
if (delivery == null)
{
    throw new ArgumentNullException("delivery");
}

// The given delivery order is converted to its service-side form, which the related-orders lookup
// needs.
var serviceobjectDelivery = GetDeliveryOrderSource(delivery);

using (PreventDisposing())
{
    BrarovoMetrics.RecordWithTags(
        "brarovo.api.get_related_delivery_orders",
        new Dictionary<string, object>
        {
            { "brarovo.api_version", "V7" },
            { "brarovo.plugin.name", plugin.Name },
            { "brarovo.plugin.version", plugin.Version }
        });

var projector = new Data.Projector();
// Every related order is projected with an empty Maybe for the customer entity, so the projector
// gets no customer entity for any of them.
var returnValue = GetRelatedDeliveryOrders(serviceobjectDelivery).Select(e => projector.CreateFrom(e, default(Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>))).ToList();
    
if (isTraceEnabled)
{
    Log.Trace("End method GetRelatedDeliveryOrders from plugin “{0}” with {1} items ({2})".FormatWith(plugin.Name, returnValue.Count, callId));
}
return returnValue;
}
        }
        /// <summary>
        /// Both arguments are required, checked explicitly below, even though the signature carries
        /// no NotNull attributes.
        /// </summary>
        ISubmittedEntities IOperationServiceInternal.SubmitChanges(ICredentials credentials, IEditSession editSession)
        {
            
bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
if (isTraceEnabled)
{
    // The edit session is logged through its ToString; credentials are left out of the trace.
    Log.Trace("Start method SubmitChanges from plugin “{0}” with argument(s) editSession=\"{1}\" ({2})".FormatWith(plugin.Name, editSession, callId));
}
if (credentials == null)
{
    throw new ArgumentNullException("credentials");
}
if (editSession == null)
{
    throw new ArgumentNullException("editSession");
}

using (PreventDisposing())
{
    BrarovoMetrics.RecordWithTags(
        "brarovo.api.submit_changes",
        new Dictionary<string, object>
        {
            { "brarovo.api_version", "V7" },
            { "brarovo.plugin.name", plugin.Name },
            { "brarovo.plugin.version", plugin.Version }
        });

    // The user is resolved from the credentials inside the scope, before the changes are submitted
    // under that user.
    var user = GetUser(credentials);
// The submitted-entities result is returned as produced, with no projection step.
var returnValue = SubmitChanges(user, editSession);
    
if (isTraceEnabled)
{
    Log.Trace("End method SubmitChanges from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, returnValue, callId));
}
return returnValue;
}
        }
    }
}
