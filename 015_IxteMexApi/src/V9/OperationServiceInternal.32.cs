/*
 * Exposes stop-list, pricing, menu-inclusion, street, client and product-scale operations of the
 * V9 plugin API by adapting each call onto same-named or closely named internal cash-server
 * operations of this partial class. Each method follows one sequence: read the trace flag once,
 * record a usage metric tagged with the API version and the calling plugin, write a start trace,
 * check required arguments, map API objects to cash-server objects, then run the operation inside
 * a PreventDisposing scope and write an end trace. The shared plugin field supplies the name and
 * version for metrics and logs. Methods taking credentials resolve the user inside that scope
 * before delegating, and list results are projected back to API types with a Projector created for
 * the call.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Search;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using CashServerData = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V9
{
  internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
  {
    /// <summary>
    /// Sets remaining amounts for a batch of stop-list entries on behalf of the user resolved from
    /// credentials. The tuple list is handed as is, together with that user, to the internal
    /// overload; no per-item checks or mapping happen here, so tuple contents reach that overload
    /// unchanged.
    /// </summary>
    void IOperationServiceInternal.SetStopListProductsRemainingAmounts(IReadOnlyList<(IProduct product, IProductSize productSize, decimal remainingAmount)> stopListItems, ICredentials credentials)
    {
      // Read once so the start and end traces agree even if the log level changes during the call,
      // and so the GUID below is only generated when it will actually be written.
      bool traceIsEnabled = Log.IsTraceEnabled();
      // The request id pairs each start line with its end line when calls interleave in the log;
      // with tracing off it stays empty and is never written.
      string requestId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      // Recorded before any argument check, so a call is counted in metrics even when it then
      // throws for a null argument.
      BrarovoMetrics.RecordWithTags("brarovo.api.set_stop_list_products_remaining_amounts", new Dictionary<string, object>
        {
          { "brarovo.api_version", "V9" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
        });

      // The cast to object lets ?? join an int count with the string "null"; a three-item list
      // logs "within 3 items", a null list logs "within null items". This runs before the null
      // checks, so a rejected call still leaves a start line.
      if (traceIsEnabled)
        Log.Trace($"Start method SetStopListProductsRemainingAmounts from plugin “{plugin.Name}” with argument(s) stopListItems within {(object)stopListItems?.Count() ?? "null"} items ({requestId})");

      // Credentials are checked before the list, so a call with both null reports credentials as
      // the bad argument.
      if (credentials == null)
        throw new ArgumentNullException(nameof(credentials));
      if (stopListItems == null)
        throw new ArgumentNullException(nameof(stopListItems));
      // The user lookup and the operation both run inside this scope; if either throws, the end
      // trace is skipped, so a start line without a matching end line marks a failed call.
      using (PreventDisposing())
      {
        CashServerData.IUser user = GetUser(credentials);
        SetStopListProductsRemainingAmounts(user, stopListItems);
        if (traceIsEnabled)
          Log.Trace($"End method SetStopListProductsRemainingAmounts from plugin “{plugin.Name}” ({requestId})");
      }
    }

    /// <summary>
    /// Puts one product, optionally narrowed to a size, on the stop list for the user resolved from
    /// credentials.
    /// </summary>
    void IOperationServiceInternal.AddProductToStopList(IProduct product, IProductSize productSize, ICredentials credentials)
    {
      bool traceIsEnabled = Log.IsTraceEnabled();
      string requestId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.add_product_to_stop_list", new Dictionary<string, object>
      {
        { "brarovo.api_version", "V9" },
        { "brarovo.plugin.name", plugin.Name },
        { "brarovo.plugin.version", plugin.Version }
      });

      if (traceIsEnabled)
        Log.Trace($"Start method AddProductToStopList from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" ({requestId})");
      if (credentials == null)
        throw new ArgumentNullException(nameof(credentials));
      if (product == null)
        throw new ArgumentNullException(nameof(product));
      // Product and size are mapped to cash-server objects before the PreventDisposing scope is
      // entered, while the user lookup happens inside it.
      CashServerData.IProduct productSource = GetProductSource(product);
      // A null size is not mapped and reaches the internal call as null.
      CashServerData.IProductSize productSizeSource = productSize == null ? null : GetProductSizeSource(productSize);
      using (PreventDisposing())
      {
        CashServerData.IUser user = GetUser(credentials);
        // Written at debug level whether or not tracing is on, naming only the calling plugin.
        Log.DebugFormat("Plugin “{0}” is calling AddProductToStopList operation", plugin.Name);
        AddProductToStopList(user, productSource, productSizeSource);
        if (traceIsEnabled)
          Log.Trace($"End method AddProductToStopList from plugin “{plugin.Name}” ({requestId})");
      }
    }

    /// <summary>
    /// Batch counterpart of AddProductToStopList: the tuple list is passed unconverted, with the
    /// resolved user, to the internal overload instead of being mapped item by item here.
    /// </summary>
    void IOperationServiceInternal.AddProductsToStopList(IReadOnlyList<(IProduct product, IProductSize productSize)> stopListItems, ICredentials credentials)
    {
      bool traceIsEnabled = Log.IsTraceEnabled();
      string requestId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.add_products_to_stop_list", new Dictionary<string, object>
        {
          { "brarovo.api_version", "V9" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
        });

      if (traceIsEnabled)
        Log.Trace($"Start method AddProductsToStopList from plugin “{plugin.Name}” with argument(s) stopListItems within {(object)stopListItems?.Count() ?? "null"} items ({requestId})");
      if (credentials == null)
        throw new ArgumentNullException(nameof(credentials));
      // Checked after credentials, matching the order used by the other stop-list writers.
      if (stopListItems == null)
        throw new ArgumentNullException(nameof(stopListItems));
      using (PreventDisposing())
      {
        CashServerData.IUser user = GetUser(credentials);
        AddProductsToStopList(user, stopListItems);
        if (traceIsEnabled)
          Log.Trace($"End method AddProductsToStopList from plugin “{plugin.Name}” ({requestId})");
      }
    }

    /// <summary>
    /// Reports whether selling a product, optionally a specific size, is restricted by the stop
    /// list. Unlike the stop-list writers it takes no credentials and resolves no user.
    /// </summary>
    bool IOperationServiceInternal.IsStopListProductSellingRestricted(IProduct product, IProductSize productSize)
    {
      bool traceIsEnabled = Log.IsTraceEnabled();
      string requestId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.is_stop_list_product_selling_restricted", new Dictionary<string, object>
        {
          { "brarovo.api_version", "V9" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
        });

      if (traceIsEnabled)
        Log.Trace($"Start method IsStopListProductSellingRestricted from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" ({requestId})");
      if (product == null)
        throw new ArgumentNullException(nameof(product));
      CashServerData.IProduct productSource = GetProductSource(product);
      CashServerData.IProductSize productSizeSource = productSize == null ? null : GetProductSizeSource(productSize);
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling IsStopListProductSellingRestricted operation", plugin.Name);
        bool ret;
        // The result is held in a local so the end trace can include it before it is returned.
        ret = IsStopListProductSellingRestricted(productSource, productSizeSource);
        if (traceIsEnabled)
          Log.Trace($"End method IsStopListProductSellingRestricted from plugin “{plugin.Name}” with {ret} ({requestId})");
        return ret;
      }
    }

    /// <summary>
    /// Returns the price of a product, with optional size and price category, at pricingTime;
    /// pricingTime is forwarded unchanged to the internal GetPrice.
    /// </summary>
    decimal IOperationServiceInternal.GetPrice(IProduct product, IProductSize productSize, IPriceCategory priceCategory, DateTime pricingTime)
    {
      bool traceIsEnabled = Log.IsTraceEnabled();
      string requestId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.get_price", new Dictionary<string, object>
        {
          { "brarovo.api_version", "V9" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
        });

      if (traceIsEnabled)
        Log.Trace($"Start method GetPrice from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" priceCategory=\"{priceCategory?.Id}\" pricingTime=\"{pricingTime}\" ({requestId})");
      CashServerData.IProduct productSource = GetProductSource(product);
      CashServerData.IProductSize productSizeSource = productSize == null ? null : GetProductSizeSource(productSize);
      // An omitted price category becomes a null source rather than being mapped.
      CashServerData.IClientPriceCategory priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
      using (PreventDisposing())
      {
        decimal ret;
        ret = GetPrice(productSource, productSizeSource, priceCategorySource, pricingTime);
        if (traceIsEnabled)
          Log.Trace($"End method GetPrice from plugin “{plugin.Name}” with {ret} ({requestId})");
        return ret;
      }
    }

    /// <summary>
    /// Reports whether a product appears in the menu for a restaurant section, optionally narrowed
    /// by size and price category, at pricingTime.
    /// </summary>
    bool IOperationServiceInternal.GetIncludedInMenu(IProduct product, IProductSize productSize, IRestaurantSection restaurantSection, IPriceCategory priceCategory, DateTime pricingTime)
    {
      bool traceIsEnabled = Log.IsTraceEnabled();
      string requestId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.get_included_in_menu", new Dictionary<string, object>
        {
          { "brarovo.api_version", "V9" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
        });

      if (traceIsEnabled)
        Log.Trace($"Start method GetIncludedInMenu from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" restaurantSection=\"{restaurantSection?.Id}\" priceCategory=\"{priceCategory?.Id}\" pricingTime=\"{pricingTime}\" ({requestId})");
      // The section is the only argument checked here; it is required because it is always mapped,
      // while size and category may be null.
      if (restaurantSection == null)
        throw new ArgumentNullException(nameof(restaurantSection));
      CashServerData.IProduct productSource = GetProductSource(product);
      CashServerData.IProductSize productSizeSource = productSize == null ? null : GetProductSizeSource(productSize);
      // Mapped after product and size, in argument order, so a mapping failure surfaces for the
      // earliest bad argument.
      CashServerData.IRestaurantSection restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
      CashServerData.IClientPriceCategory priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
      using (PreventDisposing())
      {
        bool ret;
        ret = GetIncludedInMenu(productSource, productSizeSource, restaurantSectionSource, priceCategorySource, pricingTime);
        if (traceIsEnabled)
          Log.Trace($"End method GetIncludedInMenu from plugin “{plugin.Name}” with {ret} ({requestId})");
        return ret;
      }
    }

    /// <summary>
    /// Returns every street held by the common entities service, projected to API street objects.
    /// </summary>
    IReadOnlyList<IStreet> IOperationServiceInternal.GetAllStreets()
    {
      bool traceIsEnabled = Log.IsTraceEnabled();
      string requestId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.get_all_streets", new Dictionary<string, object>
        {
          { "brarovo.api_version", "V9" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
        });

      if (traceIsEnabled)
        Log.Trace($"Start method GetAllStreets from plugin “{plugin.Name}” ({requestId})");
      using (PreventDisposing())
      {
        Projector projector = new Projector();
        List < IStreet > ret;
        // ToList forces enumeration and projection inside the PreventDisposing scope; returning
        // the lazy Select would run both only after the scope had closed.
        ret = Services.CommonEntities.GetAllStreets().Select(e => projector.CreateFrom(e)).ToList();
        if (traceIsEnabled)
          Log.Trace($"End method GetAllStreets from plugin “{plugin.Name}” with {ret.Count} items ({requestId})");
        return ret;
      }
    }

    /// <summary>
    /// Differs from GetAllStreets only in its source: the streets service's not-deleted set instead
    /// of the common entities list.
    /// </summary>
    IReadOnlyList<IStreet> IOperationServiceInternal.GetActiveStreets()
    {
      bool traceIsEnabled = Log.IsTraceEnabled();
      string requestId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.get_active_streets", new Dictionary<string, object>
        {
          { "brarovo.api_version", "V9" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
        });

      if (traceIsEnabled)
        Log.Trace($"Start method GetActiveStreets from plugin “{plugin.Name}” ({requestId})");
      using (PreventDisposing())
      {
        Projector projector = new Projector();
        List < IStreet > ret;
        // Materialized here for the same reason as in GetAllStreets, so the returned list is
        // complete when the scope ends.
        ret = Services.Streets.GetAllNotDeleted().Select(e => projector.CreateFrom(e)).ToList();
        if (traceIsEnabled)
          Log.Trace($"End method GetActiveStreets from plugin “{plugin.Name}” with {ret.Count} items ({requestId})");
        return ret;
      }
    }

    /// <summary>
    /// Searches streets by query text, search type and fields, optionally limited to the given
    /// cities, and projects the matches to API streets.
    /// </summary>
    IReadOnlyList<IStreet> IOperationServiceInternal.SearchStreets(string query, SearchType searchType, StreetFields fields, IReadOnlyList<ICity> cities)
    {
      bool traceIsEnabled = Log.IsTraceEnabled();
      string requestId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.search_streets", new Dictionary<string, object>
        {
          { "brarovo.api_version", "V9" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
        });

      if (traceIsEnabled)
        Log.Trace($"Start method SearchStreets from plugin “{plugin.Name}” with argument(s) query=\"{query}\" searchType=\"{searchType}\" fields=\"{fields}\" cities within {(object)cities?.Count() ?? "null"} items ({requestId})");
      // Only the query is required; a null city list is allowed and handled below.
      if (query == null)
        throw new ArgumentNullException(nameof(query));
      // A null city list stays null instead of becoming an empty list, and that null is what the
      // internal SearchStreets receives; otherwise each city is mapped through GetCitySource
      // before the scope is entered.
      List < CashServerData.ICity > cityEntities = cities?.Select(GetCitySource).ToList();
      using (PreventDisposing())
      {
        Projector projector = new Projector();
        List < IStreet > ret;
        ret = SearchStreets(query, searchType, fields, cityEntities).Select(e => projector.CreateFrom(e)).ToList();
        if (traceIsEnabled)
          Log.Trace($"End method SearchStreets from plugin “{plugin.Name}” with {ret.Count} items ({requestId})");
        return ret;
      }
    }

    /// <summary>
    /// Searches clients for the user resolved from credentials by delegating to the internal
    /// SearchCustomers and projecting each match to an API client.
    /// </summary>
    IReadOnlyList<IClient> IOperationServiceInternal.SearchClients(string query, ICredentials credentials, SearchType searchType, ClientFields fields)
    {
      bool traceIsEnabled = Log.IsTraceEnabled();
      string requestId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.search_clients", new Dictionary<string, object>
        {
          { "brarovo.api_version", "V9" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
        });

      if (traceIsEnabled)
        Log.Trace($"Start method SearchClients from plugin “{plugin.Name}” with argument(s) query=\"{query}\" searchType=\"{searchType}\" fields=\"{fields}\" ({requestId})");
      // Credentials are checked before the query, so a call with both null reports credentials.
      if (credentials == null)
        throw new ArgumentNullException(nameof(credentials));
      if (query == null)
        throw new ArgumentNullException(nameof(query));
      using (PreventDisposing())
      {
        CashServerData.IUser user = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling SearchClients operation", plugin.Name);
        Projector projector = new Projector();
        List < IClient > ret;
        // The user is passed first so the internal search runs in that user's context; ToList
        // completes the projection inside the scope.
        ret = SearchCustomers(user, query, searchType, fields).Select(e => projector.CreateFrom(e)).ToList();
        if (traceIsEnabled)
          Log.Trace($"End method SearchClients from plugin “{plugin.Name}” with {ret.Count} items ({requestId})");
        return ret;
      }
    }

    /// <summary>
    /// Lists the sizes belonging to a product scale, mapping the scale in and each size back out
    /// through one Projector.
    /// </summary>
    IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductScaleSizes(IProductScale productScale)
    {
      bool traceIsEnabled = Log.IsTraceEnabled();
      string requestId = traceIsEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.get_product_scale_sizes", new Dictionary<string, object>
        {
          { "brarovo.api_version", "V9" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
        });

      if (traceIsEnabled)
        Log.Trace($"Start method GetProductScaleSizes from plugin “{plugin.Name}” with argument(s) productScale=\"{productScale?.Id}\" ({requestId})");
      if (productScale == null)
        throw new ArgumentNullException(nameof(productScale));
      // Mapped before the PreventDisposing scope, like the other argument conversions in this
      // class.
      CashServerData.IProductScale productScaleSource = GetProductScaleSource(productScale);
      using (PreventDisposing())
      {
        // A fresh Projector is created for each call rather than shared between calls.
        Projector projector = new Projector();
        List < IProductSize > ret;
        ret = GetProductScaleSizes(productScaleSource).Select(e => projector.CreateFrom(e)).ToList();
        if (traceIsEnabled)
          Log.Trace($"End method GetProductScaleSizes from plugin “{plugin.Name}” with {ret.Count} items ({requestId})");
        return ret;
      }
    }
  }
}
