/*
 * Exposes streets, client search, product scale sizes, related delivery orders, edit sessions and
 * user messages to a plugin through explicit IOperationServiceInternal members that all follow one
 * pattern. Each call records a metric tagged with the API version and the plugin's name and
 * version, then writes a Start trace line when trace logging is on. It then checks required
 * arguments and converts incoming API objects into their internal source objects. Only then does
 * it take the PreventDisposing lock, run an internal implementation method, project any entities
 * into API objects, write an End trace line and release the lock in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Search;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using IxteMex.Api.Editors;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10
{
  internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
  {
    bool? IOperationServiceInternal.GetComboItemIncludedInMenu(IProduct product, IProductSize productSize, Guid comboGroupId, IProductSize comboSize, IPriceCategory priceCategory, DateTime pricingTime)
    {
      // The trace level is read once per call so the Start and End lines agree even if the level
      // changes midway. A GUID tracking id is generated only when tracing is on, and it lets the
      // two lines of one call be paired in the log; otherwise it stays empty.
      var isTraceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var trackingId = isTraceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      // The metric is recorded before any argument check, so calls that later throw on bad
      // arguments are still counted.
      BrarovoMetrics.RecordWithTags(
        "brarovo.api.get_combo_item_included_in_menu",
        new Dictionary<string, object> {
          { "brarovo.api_version", "V10" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
                });

      // Each entity argument is logged by its Id, or as null when absent, so a null argument never
      // throws inside the trace formatting.
      if (isTraceLoggingEnabled)
        Log.Trace(string.Format(@"Start method GetComboItemIncludedInMenu from plugin “{0}” with argument(s) product=""{1}"" productSize=""{2}"" comboGroupId=""{3}"" comboSize=""{4}"" priceCategory=""{5}"" pricingTime=""{6}"" ({7})", plugin.Name, product == null ? (Guid?)null : product.Id, productSize == null ? (Guid?)null : productSize.Id, comboGroupId, comboSize == null ? (Guid?)null : comboSize.Id, priceCategory == null ? (Guid?)null : priceCategory.Id, pricingTime, trackingId));

      // Only productSize, comboSize and priceCategory are treated as optional and mapped to a null
      // source when null; product is always handed to GetProductSource. All conversions run before
      // the lock is taken, so an exception here needs no release.
      var productSource = GetProductSource(product);
      var productSizeSource = productSize == null ? null : GetProductSizeSource(productSize);
      var comboSizeSource = comboSize == null ? null : GetProductSizeSource(comboSize);
      var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
      // The disposable returned by PreventDisposing is held for the whole internal call and
      // released in finally, so it is freed on both success and exception.
      var readLock = PreventDisposing();
      try
      {
        // The nullable result is passed through unchanged; in the End trace, string.Format renders
        // a null result as an empty string.
        var result = GetComboItemIncludedInMenu(productSource, productSizeSource, comboGroupId, comboSizeSource, priceCategorySource, pricingTime);
        if (isTraceLoggingEnabled)
          Log.Trace(string.Format(@"End method GetComboItemIncludedInMenu from plugin “{0}” with {1} ({2})", plugin.Name, result, trackingId));
        return result;
      }
      finally
      {
        readLock.Dispose();
      }
    }

    /// <summary>
    /// Returns every street from the common entity service, in contrast to GetActiveStreets, which
    /// asks the streets service for entries that are not deleted.
    /// </summary>
    IReadOnlyList<IStreet> IOperationServiceInternal.GetAllStreets()
    {
      var isTraceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var trackingId = isTraceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags(
        "brarovo.api.get_all_streets",
        new Dictionary<string, object> {
          { "brarovo.api_version", "V10" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
                });

      if (isTraceLoggingEnabled)
        Log.Trace("Start method GetAllStreets from plugin “" + plugin.Name + "” (" + trackingId + ")");

      var readLock = PreventDisposing();
      try
      {
        // A new Projector is created per call. ToList forces the deferred Select to run here,
        // inside the try block, so every entity is projected while the lock is still held and not
        // after it has been released.
        var projector = new Projector();
        var result = Services.CommonEntities.GetAllStreets().Select(e => projector.CreateFrom(e)).ToList();
        if (isTraceLoggingEnabled)
          Log.Trace(string.Format(@"End method GetAllStreets from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, trackingId));
        return result;
      }
      finally
      {
        readLock.Dispose();
      }
    }

    IReadOnlyList<IStreet> IOperationServiceInternal.GetActiveStreets()
    {
      var isTraceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var trackingId = isTraceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags(
        "brarovo.api.get_active_streets",
        new Dictionary<string, object> {
          { "brarovo.api_version", "V10" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
                });

      // Same shape as GetAllStreets; only the data source differs.
      if (isTraceLoggingEnabled)
        Log.Trace("Start method GetActiveStreets from plugin “" + plugin.Name + "” (" + trackingId + ")");

      var readLock = PreventDisposing();
      try
      {
        var projector = new Projector();
        var result = Services.Streets.GetAllNotDeleted().Select(e => projector.CreateFrom(e)).ToList();
        if (isTraceLoggingEnabled)
          Log.Trace(string.Format(@"End method GetActiveStreets from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, trackingId));
        return result;
      }
      finally
      {
        readLock.Dispose();
      }
    }

    IReadOnlyList<IStreet> IOperationServiceInternal.SearchStreets(string query, SearchType searchType, StreetFields fields, IReadOnlyList<ICity> cities)
    {
      var isTraceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var trackingId = isTraceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags(
        "brarovo.api.search_streets",
        new Dictionary<string, object> {
          { "brarovo.api_version", "V10" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
                });

      // The cities argument is logged as an item count, or as the text null, because the list
      // itself is not printable. This line runs before the query check, so a call with a null
      // query is still traced.
      if (isTraceLoggingEnabled)
        Log.Trace(string.Format(@"Start method SearchStreets from plugin “{0}” with argument(s) query=""{1}"" searchType=""{2}"" fields=""{3}"" cities within {4} items ({5})", plugin.Name, query, searchType, fields, cities != null ? cities.Count() : "null", trackingId));
      // query is required, while cities may be null and is then passed on as a null source list.
      if (query == null) throw new ArgumentNullException("query");

      // Each city is converted eagerly with ToList before the lock is taken, so a failed
      // conversion throws outside the try block.
      var citiesSource = cities != null ? cities.Select(GetCitySource).ToList() : null;

      var readLock = PreventDisposing();
      try
      {
        var projector = new Projector();
        var result = SearchStreets(query, searchType, fields, citiesSource).Select(e => projector.CreateFrom(e)).ToList();
        if (isTraceLoggingEnabled)
          Log.Trace(string.Format(@"End method SearchStreets from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, trackingId));
        return result;
      }
      finally
      {
        readLock.Dispose();
      }
    }

    IReadOnlyList<IClient> IOperationServiceInternal.SearchClients(string query, ICredentials credentials, SearchType searchType, ClientFields fields)
    {
      var isTraceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var trackingId = isTraceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags(
        "brarovo.api.search_clients",
        new Dictionary<string, object> {
          { "brarovo.api_version", "V10" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
                });

      // Credentials are not written to the trace line; only query, searchType and fields are.
      if (isTraceLoggingEnabled)
        Log.Trace(string.Format(@"Start method SearchClients from plugin “{0}” with argument(s) query=""{1}"" searchType=""{2}"" fields=""{3}"" ({4})", plugin.Name, query, searchType, fields, trackingId));
      // credentials is checked before query, so when both are null the exception names
      // credentials.
      if (credentials == null) throw new ArgumentNullException("credentials");
      if (query == null) throw new ArgumentNullException("query");
      var readLock = PreventDisposing();
      try
      {
        // The user is resolved from the credentials inside the try block, so a failure here still
        // releases the lock. The resolved user, not the credentials, is what SearchCustomers
        // receives.
        var user = GetUser(credentials);
        // This debug line is written regardless of the trace setting, so plugin calls stay visible
        // at debug level without tracking ids.
        Log.DebugFormat("Plugin “{0}” is calling SearchClients operation", plugin.Name);
        var projector = new Projector();
        var result = SearchCustomers(user, query, searchType, fields).Select(e => projector.CreateFrom(e)).ToList();
        if (isTraceLoggingEnabled)
          Log.Trace(string.Format(@"End method SearchClients from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, trackingId));
        return result;
      }
      finally
      {
        readLock.Dispose();
      }
    }

    IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductScaleSizes(IProductScale productScale)
    {
      var isTraceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var trackingId = isTraceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags(
        "brarovo.api.get_product_scale_sizes",
        new Dictionary<string, object> {
          { "brarovo.api_version", "V10" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
                });

      if (isTraceLoggingEnabled)
        Log.Trace(string.Format(@"Start method GetProductScaleSizes from plugin “{0}” with argument(s) productScale=""{1}"" ({2})", plugin.Name, productScale == null ? (Guid?)null : productScale.Id, trackingId));
      // The scale is required, unlike the optional sizes in GetComboItemIncludedInMenu, because
      // its source is needed to list the sizes.
      if (productScale == null) throw new ArgumentNullException("productScale");

      var productScaleSource = GetProductScaleSource(productScale);

      var readLock = PreventDisposing();
      try
      {
        var projector = new Projector();
        var result = GetProductScaleSizes(productScaleSource).Select(e => projector.CreateFrom(e)).ToList();
        if (isTraceLoggingEnabled)
          Log.Trace(string.Format(@"End method GetProductScaleSizes from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, trackingId));
        return result;
      }
      finally
      {
        readLock.Dispose();
      }
    }

    IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetRelatedDeliveryOrders(IDeliveryOrder delivery)
    {
      var isTraceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var trackingId = isTraceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags(
        "brarovo.api.get_related_delivery_orders",
        new Dictionary<string, object> {
          { "brarovo.api_version", "V10" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
                });

      if (isTraceLoggingEnabled)
        Log.Trace(string.Format(@"Start method GetRelatedDeliveryOrders from plugin “{0}” with argument(s) delivery=""{1}"" ({2})", plugin.Name, delivery == null ? (Guid?)null : delivery.Id, trackingId));
      if (delivery == null) throw new ArgumentNullException("delivery");

      // The delivery is converted to its source object before the lock is taken, and the internal
      // lookup receives only that source.
      var deliverySource = GetDeliveryOrderSource(delivery);

      var readLock = PreventDisposing();
      try
      {
        Log.DebugFormat("Plugin “{0}” is calling GetRelatedDeliveryOrders operation", plugin.Name);
        var projector = new Projector();
        // Each related order is projected with the default Maybe value for the customer argument
        // instead of a customer entity.
        var result = GetRelatedDeliveryOrders(deliverySource).Select(e => projector.CreateFrom(e, default(Brarovo.Framework.Common.Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>))).ToList();
        if (isTraceLoggingEnabled)
          Log.Trace(string.Format(@"End method GetRelatedDeliveryOrders from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, trackingId));
        return result;
      }
      finally
      {
        readLock.Dispose();
      }
    }

    ISubmittedEntities IOperationServiceInternal.SubmitChanges(IEditSession editSession, ICredentials credentials)
    {
      var isTraceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var trackingId = isTraceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags(
        "brarovo.api.submit_changes",
        new Dictionary<string, object> {
          { "brarovo.api_version", "V10" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
                });

      if (isTraceLoggingEnabled)
        Log.Trace(string.Format(@"Start method SubmitChanges from plugin “{0}” with argument(s) editSession=""{1}"" ({2})", plugin.Name, editSession, trackingId));
      // credentials is checked before editSession, so when both are null the exception names
      // credentials.
      if (credentials == null) throw new ArgumentNullException("credentials");
      if (editSession == null) throw new ArgumentNullException("editSession");
      var readLock = PreventDisposing();
      try
      {
        var user = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling SubmitChanges operation", plugin.Name);
        // The submitted entities come back from the internal SubmitChanges unprojected and are
        // returned as they are.
        var result = SubmitChanges(user, editSession);
        if (isTraceLoggingEnabled)
          Log.Trace(string.Format(@"End method SubmitChanges from plugin “{0}” with {1} ({2})", plugin.Name, result, trackingId));
        return result;
      }
      finally
      {
        readLock.Dispose();
      }
    }

    IEditSession IOperationServiceInternal.CreateEditSession()
    {
      var isTraceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var trackingId = isTraceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags(
        "brarovo.api.create_edit_session",
        new Dictionary<string, object> {
          { "brarovo.api_version", "V10" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
                });

      if (isTraceLoggingEnabled)
        Log.Trace("Start method CreateEditSession from plugin “" + plugin.Name + "” (" + trackingId + ")");
      // Edit sessions are allowed when the service has no extension point, or when the extension
      // point's value shares at least one bit with the mask. For example, a value whose only set
      // bit is 0x10 gives 0x10 & 0x1FFEF = 0, so the call is rejected. The guard runs before the
      // lock, so a rejected call never takes it.
      if (extensionPoint != ExtensionPoints.None &&
          ((long)extensionPoint & 0x1FFEF) == 0)
        throw new InvalidOperationException(string.Format(@"Method “CreateEditSession” cannot be called using operation service of {0} event handler.", extensionPoint));
      var readLock = PreventDisposing();
      try
      {
        Log.DebugFormat("Plugin “{0}” is calling CreateEditSession operation", plugin.Name);
        // No arguments or user are needed; the session is created by the internal overload and
        // returned directly.
        var result = CreateEditSession();
        if (isTraceLoggingEnabled)
          Log.Trace(string.Format(@"End method CreateEditSession from plugin “{0}” with {1} ({2})", plugin.Name, result, trackingId));
        return result;
      }
      finally
      {
        readLock.Dispose();
      }
    }


    /// <summary>
    /// The three message methods share one shape. message and sender are required, and the nullable
    /// timeout is forwarded unchanged to the matching Impl method. Nothing is returned, so the End
    /// trace is written only when the Impl call completes without throwing.
    /// </summary>
    void IOperationServiceInternal.AddErrorMessage(string message, string sender, TimeSpan? timeout)
    {
      var isTraceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var trackingId = isTraceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags(
        "brarovo.api.add_error_message",
        new Dictionary<string, object> {
          { "brarovo.api_version", "V10" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
                });

      if (isTraceLoggingEnabled)
        Log.Trace(string.Format(@"Start method AddErrorMessage from plugin “{0}” with argument(s) message=""{1}"" sender=""{2}"" timeout=""{3}"" ({4})", plugin.Name, message, sender, timeout, trackingId));
      // message is checked before sender, so when both are null the exception names message.
      if (message == null) throw new ArgumentNullException("message");
      if (sender == null) throw new ArgumentNullException("sender");
      var readLock = PreventDisposing();
      try
      {
        Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", plugin.Name);
        // The Impl call runs inside the try block, so the lock is released even if adding the
        // message fails.
        AddErrorMessageImpl(message, sender, timeout);
        if (isTraceLoggingEnabled)
          Log.Trace("End method AddErrorMessage from plugin “" + plugin.Name + "” (" + trackingId + ")");
      }
      finally
      {
        readLock.Dispose();
      }
    }

    /// <summary>
    /// Identical to AddErrorMessage except that it routes to AddWarningMessageImpl and records its
    /// own metric name.
    /// </summary>
    void IOperationServiceInternal.AddWarningMessage(string message, string sender, TimeSpan? timeout)
    {
      var isTraceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var trackingId = isTraceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags(
        "brarovo.api.add_warning_message",
        new Dictionary<string, object> {
          { "brarovo.api_version", "V10" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
                });

      if (isTraceLoggingEnabled)
        Log.Trace(string.Format(@"Start method AddWarningMessage from plugin “{0}” with argument(s) message=""{1}"" sender=""{2}"" timeout=""{3}"" ({4})", plugin.Name, message, sender, timeout, trackingId));
      if (message == null) throw new ArgumentNullException("message");
      if (sender == null) throw new ArgumentNullException("sender");
      var readLock = PreventDisposing();
      try
      {
        Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", plugin.Name);
        // The timeout is forwarded as given, including null, without any defaulting here.
        AddWarningMessageImpl(message, sender, timeout);
        if (isTraceLoggingEnabled)
          Log.Trace("End method AddWarningMessage from plugin “" + plugin.Name + "” (" + trackingId + ")");
      }
      finally
      {
        readLock.Dispose();
      }
    }

    /// <summary>
    /// Identical to the other two message methods except that it routes to
    /// AddNotificationMessageImpl.
    /// </summary>
    void IOperationServiceInternal.AddNotificationMessage(string message, string sender, TimeSpan? timeout)
    {
      var isTraceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var trackingId = isTraceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags(
        "brarovo.api.add_notification_message",
        new Dictionary<string, object> {
          { "brarovo.api_version", "V10" },
          { "brarovo.plugin.name", plugin.Name },
          { "brarovo.plugin.version", plugin.Version }
                });

      if (isTraceLoggingEnabled)
        Log.Trace(string.Format(@"Start method AddNotificationMessage from plugin “{0}” with argument(s) message=""{1}"" sender=""{2}"" timeout=""{3}"" ({4})", plugin.Name, message, sender, timeout, trackingId));
      if (message == null) throw new ArgumentNullException("message");
      if (sender == null) throw new ArgumentNullException("sender");
      var readLock = PreventDisposing();
      try
      {
        Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", plugin.Name);
        // If this call throws, the End trace is skipped, but the finally block still releases the
        // lock.
        AddNotificationMessageImpl(message, sender, timeout);
        if (isTraceLoggingEnabled)
          Log.Trace("End method AddNotificationMessage from plugin “" + plugin.Name + "” (" + trackingId + ")");
      }
      finally
      {
        readLock.Dispose();
      }
    }
  }
}
