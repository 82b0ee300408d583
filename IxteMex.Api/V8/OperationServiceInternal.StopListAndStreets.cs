/*
 * Explicit implementations of the V8 plugin-facing operation service for stop-list edits and
 * queries, pricing, street and client lookup and product scale sizes. Every method follows the
 * same wrapper: it checks trace logging once and draws a per-call GUID, validates arguments, and
 * maps plugin-side objects to cash server objects through the Get...Source helpers. Inside a
 * PreventDisposing scope it then records a tagged metric, calls a same-named class member or a
 * Services entry, projects any entities back through a fresh Projector, and traces the end.
 */
extern alias IxteMexApiV8;
// @file         Source/Brarovo/IxteMex.Api.V8/OperationServiceInternal.cs
// @namespace    IxteMex.Api.V8
// @language     C#
// @coding       UTF-8
// @project      IxteMex.Api

using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Search;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using IxteMex.Api.V8.Data;

using CashServerServices = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
  internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
  {
    #region Implementation of IOperationServiceInternal

    Dictionary<ProductAndSize, decimal> IOperationServiceInternal.GetStopListProductsRemainingAmounts()
    {
      // The trace level is read once per call, so the GUID and interpolated messages are built
      // only when tracing is on. When it is off, logGuid stays empty and is never printed, because
      // every trace line is guarded by the same flag.
      bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      // The GUID appears in both the Start and End lines, so the two can be matched when calls
      // from several plugins interleave in the log.
      var logGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
      if (isTraceEnabled) Log.Trace($"Start method GetStopListProductsRemainingAmounts from plugin “{plugin.Name}” ({logGuid})");

      // The metric, the call and the End trace all run while the object returned by
      // PreventDisposing is held. It is disposed when the block exits, including when the call
      // throws, and in that case no End trace is written.
      using (PreventDisposing())
      {
        // The tags are the constant "V8" plus the calling plugin's name and version. The metric is
        // recorded before the work, so calls that then fail are still counted.
        BrarovoMetrics.RecordWithTags("brarovo.api.get_stop_list_products_remaining_amounts",
          new Dictionary<string, object>
          {
            ["brarovo.api_version"] = "V8",
            ["brarovo.plugin.name"] = plugin.Name,
            ["brarovo.plugin.version"] = plugin.Version
          });
        // This resolves to the class's own parameterless method, not back to this one. An explicit
        // interface implementation cannot be called by its simple name, so there is no recursion.
        var result = GetStopListProductsRemainingAmounts();
        // Interpolating a Dictionary writes its type name, not its entries, so this line marks
        // completion rather than listing the amounts.
        if (isTraceEnabled) Log.Trace($"End method GetStopListProductsRemainingAmounts from plugin “{plugin.Name}” with {result} ({logGuid})");
        return result;
      }
    }

    /// <summary>
    /// Only credentials are needed; they are checked for null before any metric is recorded.
    /// </summary>
    void IOperationServiceInternal.ClearStopList(ICredentials credentials)
    {
      bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var logGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
      if (isTraceEnabled) Log.Trace($"Start method ClearStopList from plugin “{plugin.Name}” ({logGuid})");

      //
      // Validations
      //
      if (credentials == null) throw new ArgumentNullException(nameof(credentials));

      using (PreventDisposing())
      {
        BrarovoMetrics.RecordWithTags("brarovo.api.clear_stop_list",
          new Dictionary<string, object>
          {
            ["brarovo.api_version"] = "V8",
            ["brarovo.plugin.name"] = plugin.Name,
            ["brarovo.plugin.version"] = plugin.Version
          });
        // The credentials are turned into a user inside the scope, and that user is passed to the
        // class's own ClearStopList.
        ClearStopList(GetUser(credentials));
        if (isTraceEnabled) Log.Trace($"End method ClearStopList from plugin “{plugin.Name}” ({logGuid})");
      }
    }

    /// <summary>
    /// A product is required, but productSize is optional. A null size is passed on as a null size
    /// source rather than being rejected.
    /// </summary>
    void IOperationServiceInternal.RemoveProductFromStopList(IProduct product, IProductSize productSize, ICredentials credentials)
    {
      bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var logGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
      if (isTraceEnabled) Log.Trace($"Start method RemoveProductFromStopList from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" ({logGuid})");

      //
      // Validations
      //
      if (credentials == null) throw new ArgumentNullException(nameof(credentials));
      if (product == null) throw new ArgumentNullException(nameof(product));

      // The mapping runs before the PreventDisposing scope. If it throws, no metric is recorded
      // and no End trace appears.
      CashServerServices.IProduct productSource = GetProductSource(product);
      CashServerServices.IProductSize productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;

      using (PreventDisposing())
      {
        BrarovoMetrics.RecordWithTags("brarovo.api.remove_product_from_stop_list",
          new Dictionary<string, object>
          {
            ["brarovo.api_version"] = "V8",
            ["brarovo.plugin.name"] = plugin.Name,
            ["brarovo.plugin.version"] = plugin.Version
          });
        // The user is resolved from the credentials at call time, after the metric is recorded.
        RemoveProductFromStopList(GetUser(credentials), productSource, productSizeSource);
        if (isTraceEnabled) Log.Trace($"End method RemoveProductFromStopList from plugin “{plugin.Name}” ({logGuid})");
      }
    }

    /// <summary>
    /// Same shape as RemoveProductFromStopList, plus an amount that this wrapper forwards
    /// unchanged, with no range check of its own.
    /// </summary>
    void IOperationServiceInternal.SetStopListProductRemainingAmount(IProduct product, IProductSize productSize, decimal amount,
      ICredentials credentials)
    {
      bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var logGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
      if (isTraceEnabled) Log.Trace($"Start method SetStopListProductRemainingAmount from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" amount=\"{amount}\" ({logGuid})");

      //
      // Validations
      //
      if (credentials == null) throw new ArgumentNullException(nameof(credentials));
      if (product == null) throw new ArgumentNullException(nameof(product));

      CashServerServices.IProduct productSource = GetProductSource(product);
      // As in the other stop-list methods, a null productSize yields a null size source instead of
      // a lookup.
      CashServerServices.IProductSize productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;

      //
      // Method call
      //
      using (PreventDisposing())
      {
        BrarovoMetrics.RecordWithTags("brarovo.api.set_stop_list_product_remaining_amount",
          new Dictionary<string, object>
          {
            ["brarovo.api_version"] = "V8",
            ["brarovo.plugin.name"] = plugin.Name,
            ["brarovo.plugin.version"] = plugin.Version
          });
        // The amount reaches the inner method exactly as received. For example, 2.5 in the call
        // gives 2.5 there, and the same value appears in the Start trace.
        SetStopListProductRemainingAmount(GetUser(credentials), productSource, productSizeSource, amount);
        if (isTraceEnabled) Log.Trace($"End method SetStopListProductRemainingAmount from plugin “{plugin.Name}” ({logGuid})");
      }
    }

    /// <summary>
    /// Validation and mapping match RemoveProductFromStopList: credentials and product must be
    /// non-null, and the size is optional.
    /// </summary>
    void IOperationServiceInternal.AddProductToStopList(IProduct product, IProductSize productSize, ICredentials credentials)
    {
      bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var logGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
      if (isTraceEnabled) Log.Trace($"Start method AddProductToStopList from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" ({logGuid})");

      //
      // Validations
      //
      if (credentials == null) throw new ArgumentNullException(nameof(credentials));
      if (product == null) throw new ArgumentNullException(nameof(product));

      var productSource = GetProductSource(product);
      var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;

      using (PreventDisposing())
      {
        BrarovoMetrics.RecordWithTags("brarovo.api.add_product_to_stop_list",
          new Dictionary<string, object>
          {
            ["brarovo.api_version"] = "V8",
            ["brarovo.plugin.name"] = plugin.Name,
            ["brarovo.plugin.version"] = plugin.Version
          });
        // The user from GetUser and the mapped sources are handed to the class's own
        // AddProductToStopList.
        AddProductToStopList(GetUser(credentials), productSource, productSizeSource);
        if (isTraceEnabled) Log.Trace($"End method AddProductToStopList from plugin “{plugin.Name}” ({logGuid})");
      }
    }

    /// <summary>
    /// This query takes no credentials, so no user is resolved; only product is validated.
    /// </summary>
    bool IOperationServiceInternal.IsStopListProductSellingRestricted(IProduct product, IProductSize productSize)
    {
      bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var logGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
      if (isTraceEnabled) Log.Trace($"Start method IsStopListProductSellingRestricted from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" ({logGuid})");

      //
      // Validations
      //
      if (product == null) throw new ArgumentNullException(nameof(product));

      var productSource = GetProductSource(product);
      var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;

      using (PreventDisposing())
      {
        BrarovoMetrics.RecordWithTags("brarovo.api.is_stop_list_product_selling_restricted",
          new Dictionary<string, object>
          {
            ["brarovo.api_version"] = "V8",
            ["brarovo.plugin.name"] = plugin.Name,
            ["brarovo.plugin.version"] = plugin.Version
          });
        // The boolean from the inner method is returned unchanged and echoed in the End trace.
        var result = IsStopListProductSellingRestricted(productSource, productSizeSource);
        if (isTraceEnabled) Log.Trace($"End method IsStopListProductSellingRestricted from plugin “{plugin.Name}” with {result} ({logGuid})");
        return result;
      }
    }

    /// <summary>
    /// Both productSize and priceCategory are optional. Each null is passed on as a null source,
    /// while non-null values are mapped through their Get...Source helper.
    /// </summary>
    decimal IOperationServiceInternal.GetPrice(IProduct product, IProductSize productSize, IPriceCategory priceCategory, DateTime pricingTime)
    {
      bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var logGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
      if (isTraceEnabled) Log.Trace($"Start method GetPrice from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" priceCategory=\"{priceCategory?.Id}\" pricingTime=\"{pricingTime}\" ({logGuid})");

      // Unlike the stop-list methods, there is no explicit null check before this mapping, so a
      // null product reaches GetProductSource as is.
      CashServerServices.IProduct productSource = GetProductSource(product);
      CashServerServices.IProductSize productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
      CashServerServices.IClientPriceCategory priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

      using (PreventDisposing())
      {
        BrarovoMetrics.RecordWithTags("brarovo.api.get_price",
          new Dictionary<string, object>
          {
            ["brarovo.api_version"] = "V8",
            ["brarovo.plugin.name"] = plugin.Name,
            ["brarovo.plugin.version"] = plugin.Version
          });
        // pricingTime is passed through unchanged; the Start trace prints it with the default
        // DateTime formatting.
        decimal result = GetPrice(productSource, productSizeSource, priceCategorySource, pricingTime);
        if (isTraceEnabled) Log.Trace($"End method GetPrice from plugin “{plugin.Name}” with {result} ({logGuid})");
        return result;
      }
    }

    /// <summary>
    /// The streets come from Services.CommonEntities, whereas GetActiveStreets reads
    /// Services.Streets.
    /// </summary>
    IReadOnlyList<IStreet> IOperationServiceInternal.GetAllStreets()
    {
      bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var logGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
      if (isTraceEnabled) Log.Trace($"Start method GetAllStreets from plugin “{plugin.Name}” ({logGuid})");

      using (PreventDisposing())
      {
        BrarovoMetrics.RecordWithTags("brarovo.api.get_all_streets", 
          new Dictionary<string, object>
          {
            ["brarovo.api_version"] = "V8",
            ["brarovo.plugin.name"] = plugin.Name,
            ["brarovo.plugin.version"] = plugin.Version
          });
        // A new Projector is created for each call and used for every element of this result.
        var projector = new Projector();

        // ToList runs the projection inside the PreventDisposing scope, so no lazy enumeration is
        // left over after the scope ends. The list is returned as IReadOnlyList.
        var result = Services.CommonEntities.GetAllStreets()
          .Select(e => projector.CreateFrom(e))
          .ToList();

        // Only the item count is traced. An empty source gives an empty list and a count of 0.
        if (isTraceEnabled) Log.Trace($"End method GetAllStreets from plugin “{plugin.Name}” with {result.Count} items ({logGuid})");
        return result;
      }
    }

    /// <summary>
    /// Same wrapper as GetAllStreets, except that the source is the not-deleted streets from
    /// Services.Streets.
    /// </summary>
    IReadOnlyList<IStreet> IOperationServiceInternal.GetActiveStreets()
    {
      bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var logGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
      if (isTraceEnabled) Log.Trace($"Start method GetActiveStreets from plugin “{plugin.Name}” ({logGuid})");

      using (PreventDisposing())
      {
        BrarovoMetrics.RecordWithTags("brarovo.api.get_active_streets", 
          new Dictionary<string, object>
          {
            ["brarovo.api_version"] = "V8",
            ["brarovo.plugin.name"] = plugin.Name,
            ["brarovo.plugin.version"] = plugin.Version
          });
        var projector = new Projector();

        // Each street is projected and the list is materialized before the scope is left.
        var result = Services.Streets.GetAllNotDeleted()
          .Select(e => projector.CreateFrom(e))
          .ToList();

        if (isTraceEnabled) Log.Trace($"End method GetActiveStreets from plugin “{plugin.Name}” with {result.Count} items ({logGuid})");
        return result;
      }
    }

    /// <summary>
    /// query is required, and cities is optional. A null cities list stays null through the
    /// mapping, while an empty list becomes an empty source list.
    /// </summary>
    IReadOnlyList<IStreet> IOperationServiceInternal.SearchStreets(string query, SearchType searchType, StreetFields fields, IReadOnlyList<ICity> cities)
    {
      bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var logGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
      // The city count is computed with the LINQ Count, and "null" is written when no list was
      // given. The query is logged before it is validated, so a null query shows as an empty
      // value.
      if (isTraceEnabled) Log.Trace($"Start method SearchStreets from plugin “{plugin.Name}” with argument(s) query=\"{query}\" searchType=\"{searchType}\" fields=\"{fields}\" cities within {cities?.Count().ToString() ?? "null"} items ({logGuid})");

      if (query == null) throw new ArgumentNullException(nameof(query));

      // Each city is mapped eagerly with ToList before the scope opens. A failing lookup therefore
      // throws before the metric is recorded.
      List<CashServerServices.ICity> citiesSource = cities?.Select(o => GetCitySource(o)).ToList();

      using (PreventDisposing())
      {
        BrarovoMetrics.RecordWithTags("brarovo.api.search_streets", 
          new Dictionary<string, object>
          {
            ["brarovo.api_version"] = "V8",
            ["brarovo.plugin.name"] = plugin.Name,
            ["brarovo.plugin.version"] = plugin.Version
          });
        var projector = new Projector();
        // The class's own SearchStreets receives the query, searchType, fields and mapped cities
        // unchanged. Its results are projected in the order returned.
        var result = SearchStreets(query, searchType, fields, citiesSource)
          .Select(e => projector.CreateFrom(e))
          .ToList();

        if (isTraceEnabled) Log.Trace($"End method SearchStreets from plugin “{plugin.Name}” with {result.Count} items ({logGuid})");
        return result;
      }
    }

    /// <summary>
    /// Both credentials and query are required. Credentials are checked first, so if both are null
    /// the exception names credentials.
    /// </summary>
    IReadOnlyList<IClient> IOperationServiceInternal.SearchClients(string query, ICredentials credentials, SearchType searchType, ClientFields fields)
    {
      bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var logGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
      if (isTraceEnabled) Log.Trace($"Start method SearchClients from plugin “{plugin.Name}” with argument(s) query=\"{query}\" searchType=\"{searchType}\" fields=\"{fields}\" ({logGuid})");

      //
      // Validations
      //
      if (credentials == null) throw new ArgumentNullException(nameof(credentials));
      if (query == null) throw new ArgumentNullException(nameof(query));

      using (PreventDisposing())
      {
        BrarovoMetrics.RecordWithTags("brarovo.api.search_clients", 
          new Dictionary<string, object>
          {
            ["brarovo.api_version"] = "V8",
            ["brarovo.plugin.name"] = plugin.Name,
            ["brarovo.plugin.version"] = plugin.Version
          });
        // The user is resolved inside the scope, after the metric has been recorded.
        var user = GetUser(credentials);
        // This debug line is written whenever the debug level is on, independent of the trace
        // flag, and it carries no GUID.
        Log.DebugFormat("Plugin “{0}” is calling SearchClients operation", plugin.Name);

        var projector = new Projector();

        // The search itself is the class's SearchCustomers, and its results are projected into the
        // plugin-facing client type.
        var result = SearchCustomers(user, query, searchType, fields)
          .Select(e => projector.CreateFrom(e))
          .ToList();

        if (isTraceEnabled) Log.Trace($"End method SearchClients from plugin “{plugin.Name}” with {result.Count} items ({logGuid})");
        return result;
      }
    }

    /// <summary>
    /// The scale is required and mapped before the scope. Its sizes are then projected one by one
    /// into plugin-side product sizes.
    /// </summary>
    IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductScaleSizes(IProductScale productScale)
    {
      bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var logGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
      if (isTraceEnabled) Log.Trace($"Start method GetProductScaleSizes from plugin “{plugin.Name}” with argument(s) productScale=\"{productScale?.Id}\" ({logGuid})");

      //
      // Validations
      //
      if (productScale == null) throw new ArgumentNullException(nameof(productScale));

      // A failure in this mapping throws before any metric or End trace.
      var source = GetProductScaleSource(productScale);

      using (PreventDisposing())
      {
        BrarovoMetrics.RecordWithTags("brarovo.api.get_product_scale_sizes", 
          new Dictionary<string, object>
          {
            ["brarovo.api_version"] = "V8",
            ["brarovo.plugin.name"] = plugin.Name,
            ["brarovo.plugin.version"] = plugin.Version
          });
        var projector = new Projector();

        // The projection and ToList run inside the scope. For example, a scale with three sizes
        // yields a list of three, and the End trace reports "3 items".
        var result = GetProductScaleSizes(source)
          .Select(e => projector.CreateFrom(e))
          .ToList();

        if (isTraceEnabled) Log.Trace($"End method GetProductScaleSizes from plugin “{plugin.Name}” with {result.Count} items ({logGuid})");
        return result;
      }
    }
    #endregion
  }
}
