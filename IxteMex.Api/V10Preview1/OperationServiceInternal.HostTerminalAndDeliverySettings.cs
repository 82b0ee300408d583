/*
 * Exposes host terminal, terminal group, restaurant, delivery, auto-addition, order external data
 * and removal type queries to a plugin, as explicit implementations of IOperationServiceInternal
 * for the V10Preview1 API. Each call records a metric tagged with the API version and the plugin's
 * name and version, traces its start and end under a fresh request id, and checks its arguments.
 * Plugin-facing arguments are then mapped to internal sources through the GetXSource helpers.
 * Inside a PreventDisposing scope the call reaches an internal method or a Services member, and
 * most results are wrapped by a new Projector before they are returned. List results are
 * materialized with ToList while the scope is still open.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;
using Brarovo.Telemetry;
using EntityData = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
  internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
  {
    /// <summary>
    /// Returns the internal GetHostDatabaseId value unchanged; a Guid needs no Projector wrapping.
    /// </summary>
    Guid IOperationServiceInternal.GetHostDatabaseId()
    {
      // The request id only pairs the start and end trace lines of one call, so overlapping calls
      // from the same plugin can be told apart in the log; it is not passed to the internal
      // method.
      var requestId = Guid.NewGuid();
      // The metric is recorded before any check or work, so calls that later throw are still
      // counted.
      BrarovoMetrics.RecordWithTags("GetHostDatabaseId", new Dictionary<string, object>
      {
          { "ApiVersion", "V10Preview1" },
          { "Plugin.name", plugin.Name },
          { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method GetHostDatabaseId from plugin “{plugin.Name}” ({requestId})");

      // The return is inside the using block, so the guard from PreventDisposing is released only
      // after the result has been built and traced.
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetHostDatabaseId operation", plugin.Name);

        var result = GetHostDatabaseId();

        Log.Trace($"End method GetHostDatabaseId from plugin “{plugin.Name}” with {result} ({requestId})");

        return result;
      }
    }

    /// <summary>
    /// Gets the internal host terminal and wraps it as the plugin-facing ITerminal.
    /// </summary>
    ITerminal IOperationServiceInternal.GetHostTerminal()
    {
      var requestId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetHostTerminal", new Dictionary<string, object>
      {
          { "ApiVersion", "V10Preview1" },
          { "Plugin.name", plugin.Name },
          { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method GetHostTerminal from plugin “{plugin.Name}” ({requestId})");

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetHostTerminal operation", plugin.Name);

        // A Projector is created per call; the trace below interpolates the projected object, so
        // its text comes from that object's ToString.
        var result = new Projector().CreateFrom(GetHostTerminal());

        Log.Trace($"End method GetHostTerminal from plugin “{plugin.Name}” with {result} ({requestId})");

        return result;
      }
    }

    /// <summary>
    /// Returns every terminal from the internal GetTerminals, each projected to ITerminal.
    /// </summary>
    IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminals()
    {
      var requestId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetTerminals", new Dictionary<string, object>
      {
          { "ApiVersion", "V10Preview1" },
          { "Plugin.name", plugin.Name },
          { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method GetTerminals from plugin “{plugin.Name}” ({requestId})");

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetTerminals operation", plugin.Name);

        // One Projector instance serves all elements of this call.
        var projector = new Projector();
        // ToList runs the deferred Select immediately, inside the PreventDisposing scope; a lazy
        // sequence would otherwise be enumerated by the caller after the scope had ended. The end
        // trace reports only the element count.
        var results = GetTerminals().Select(e => projector.CreateFrom(e)).ToList();

        Log.Trace($"End method GetTerminals from plugin “{plugin.Name}” with {results.Count} items ({requestId})");

        return results;
      }
    }

    /// <summary>
    /// Passes the internal host terminal settings straight through with no Projector step.
    /// </summary>
    IHostTerminalSettings IOperationServiceInternal.GetHostTerminalSettings()
    {
      var requestId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetHostTerminalSettings", new Dictionary<string, object>
      {
          { "ApiVersion", "V10Preview1" },
          { "Plugin.name", plugin.Name },
          { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method GetHostTerminalSettings from plugin “{plugin.Name}” ({requestId})");

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalSettings operation", plugin.Name);

        var result = GetHostTerminalSettings();

        Log.Trace($"End method GetHostTerminalSettings from plugin “{plugin.Name}” with {result} ({requestId})");

        return result;
      }
    }

    /// <summary>
    /// Reads the points of sale from Services.LocalDevices directly, not through an internal helper
    /// method, and projects each one.
    /// </summary>
    IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetHostTerminalPointsOfSale()
    {
      var requestId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetHostTerminalPointsOfSale", new Dictionary<string, object>
      {
          { "ApiVersion", "V10Preview1" },
          { "Plugin.name", plugin.Name },
          { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method GetHostTerminalPointsOfSale from plugin “{plugin.Name}” ({requestId})");

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalPointsOfSale operation", plugin.Name);

        var projector = new Projector();
        // AsEnumerable turns the collection into a sequence so that Select and ToList can project
        // and copy it here.
        var results = Services.LocalDevices.PointsOfSale.AsEnumerable().Select(e => projector.CreateFrom(e)).ToList();

        Log.Trace($"End method GetHostTerminalPointsOfSale from plugin “{plugin.Name}” with {results.Count} items ({requestId})");

        return results;
      }
    }

    /// <summary>
    /// Gets the internal group of the host terminal and projects it to ITerminalsGroup.
    /// </summary>
    ITerminalsGroup IOperationServiceInternal.GetHostTerminalsGroup()
    {
      var requestId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetHostTerminalsGroup", new Dictionary<string, object>
      {
          { "ApiVersion", "V10Preview1" },
          { "Plugin.name", plugin.Name },
          { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method GetHostTerminalsGroup from plugin “{plugin.Name}” ({requestId})");

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalsGroup operation", plugin.Name);

        var result = new Projector().CreateFrom(GetHostTerminalsGroup());

        Log.Trace($"End method GetHostTerminalsGroup from plugin “{plugin.Name}” with {result} ({requestId})");

        return result;
      }
    }

    /// <summary>
    /// Lists the points of sale of the given terminal group. The start trace runs before the null
    /// check, so a null argument logs terminalsGroup="" before the ArgumentNullException is thrown.
    /// </summary>
    IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetTerminalsGroupPointsOfSale(ITerminalsGroup terminalsGroup)
    {
      var requestId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetTerminalsGroupPointsOfSale", new Dictionary<string, object>
      {
          { "ApiVersion", "V10Preview1" },
          { "Plugin.name", plugin.Name },
          { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method GetTerminalsGroupPointsOfSale from plugin “{plugin.Name}” with argument(s) terminalsGroup=\"{terminalsGroup?.Id}\" ({requestId})");

      if (terminalsGroup == null)
        throw new ArgumentNullException(nameof(terminalsGroup));

      // Maps the plugin-side group to its internal counterpart. This runs before PreventDisposing,
      // so if the lookup throws, no guarded work starts.
      var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupPointsOfSale operation", plugin.Name);

        var projector = new Projector();
        var results = GetTerminalsGroupPointsOfSale(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();

        Log.Trace($"End method GetTerminalsGroupPointsOfSale from plugin “{plugin.Name}” with {results.Count} items ({requestId})");

        return results;
      }
    }

    /// <summary>
    /// Lists the restaurant sections of the given terminal group, resolved through
    /// GetTerminalsGroupSource in the same way as the points-of-sale query.
    /// </summary>
    IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetTerminalsGroupRestaurantSections(ITerminalsGroup terminalsGroup)
    {
      var requestId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetTerminalsGroupRestaurantSections", new Dictionary<string, object>
      {
          { "ApiVersion", "V10Preview1" },
          { "Plugin.name", plugin.Name },
          { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method GetTerminalsGroupRestaurantSections from plugin “{plugin.Name}” with argument(s) terminalsGroup=\"{terminalsGroup?.Id}\" ({requestId})");

      if (terminalsGroup == null)
        throw new ArgumentNullException(nameof(terminalsGroup));

      var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupRestaurantSections operation", plugin.Name);

        var projector = new Projector();
        // Each internal section is projected to IRestaurantSection and the whole list is copied
        // before the scope closes.
        var results = GetTerminalsGroupRestaurantSections(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();

        Log.Trace($"End method GetTerminalsGroupRestaurantSections from plugin “{plugin.Name}” with {results.Count} items ({requestId})");

        return results;
      }
    }

    /// <summary>
    /// Lists the terminals that belong to the given group, each projected to ITerminal.
    /// </summary>
    IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminalsGroupTerminals(ITerminalsGroup terminalsGroup)
    {
      var requestId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetTerminalsGroupTerminals", new Dictionary<string, object>
      {
          { "ApiVersion", "V10Preview1" },
          { "Plugin.name", plugin.Name },
          { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method GetTerminalsGroupTerminals from plugin “{plugin.Name}” with argument(s) terminalsGroup=\"{terminalsGroup?.Id}\" ({requestId})");

      if (terminalsGroup == null)
        throw new ArgumentNullException(nameof(terminalsGroup));

      var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupTerminals operation", plugin.Name);

        var projector = new Projector();
        var results = GetTerminalsGroupTerminals(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();

        Log.Trace($"End method GetTerminalsGroupTerminals from plugin “{plugin.Name}” with {results.Count} items ({requestId})");

        return results;
      }
    }

    /// <summary>
    /// Maps the plugin's terminal to its internal source and returns the string from the internal
    /// TryGetTerminalAddress unchanged, with no projection.
    /// </summary>
    string IOperationServiceInternal.TryGetTerminalAddress(ITerminal terminal)
    {
      var requestId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("TryGetTerminalAddress", new Dictionary<string, object>
      {
          { "ApiVersion", "V10Preview1" },
          { "Plugin.name", plugin.Name },
          { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method TryGetTerminalAddress from plugin “{plugin.Name}” with argument(s) terminal=\"{terminal?.Id}\" ({requestId})");

      if (terminal == null)
        throw new ArgumentNullException(nameof(terminal));

      // The source lookup happens outside the PreventDisposing scope, after the null check.
      var terminalSource = GetTerminalSource(terminal);

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling TryGetTerminalAddress operation", plugin.Name);

        var result = TryGetTerminalAddress(terminalSource);

        Log.Trace($"End method TryGetTerminalAddress from plugin “{plugin.Name}” with {result} ({requestId})");

        return result;
      }
    }

    /// <summary>
    /// Gets the internal host restaurant and projects it to IRestaurant.
    /// </summary>
    IRestaurant IOperationServiceInternal.GetHostRestaurant()
    {
      var requestId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetHostRestaurant", new Dictionary<string, object>
      {
          { "ApiVersion", "V10Preview1" },
          { "Plugin.name", plugin.Name },
          { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method GetHostRestaurant from plugin “{plugin.Name}” ({requestId})");

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetHostRestaurant operation", plugin.Name);

        var result = new Projector().CreateFrom(GetHostRestaurant());

        Log.Trace($"End method GetHostRestaurant from plugin “{plugin.Name}” with {result} ({requestId})");

        return result;
      }
    }

    /// <summary>
    /// Gets the internal host delivery settings and projects them to IDeliverySettings.
    /// </summary>
    IDeliverySettings IOperationServiceInternal.GetHostDeliverySettings()
    {
      var requestId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetHostDeliverySettings", new Dictionary<string, object>
      {
          { "ApiVersion", "V10Preview1" },
          { "Plugin.name", plugin.Name },
          { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method GetHostDeliverySettings from plugin “{plugin.Name}” ({requestId})");

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetHostDeliverySettings operation", plugin.Name);

        var result = new Projector().CreateFrom(GetHostDeliverySettings());

        Log.Trace($"End method GetHostDeliverySettings from plugin “{plugin.Name}” with {result} ({requestId})");

        return result;
      }
    }

    /// <summary>
    /// Reads front delivery settings as a singleton entity from Services.FrontEntities rather than
    /// through an internal helper method.
    /// </summary>
    IFrontDeliverySettings IOperationServiceInternal.GetFrontDeliverySettings()
    {
      var requestId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetFrontDeliverySettings", new Dictionary<string, object>
      {
          { "ApiVersion", "V10Preview1" },
          { "Plugin.name", plugin.Name },
          { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method GetFrontDeliverySettings from plugin “{plugin.Name}” ({requestId})");

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetFrontDeliverySettings operation", plugin.Name);

        // The requested type is the entity-layer IFrontDeliverySettings from the EntityData alias,
        // which the Projector turns into the plugin-facing interface of the same name.
        var result = new Projector().CreateFrom(Services.FrontEntities.GetSingleton<EntityData.IFrontDeliverySettings>());

        Log.Trace($"End method GetFrontDeliverySettings from plugin “{plugin.Name}” with {result} ({requestId})");

        return result;
      }
    }

    /// <summary>
    /// Projects whatever Services.AutoAdditionSettings.TryGetAdditionSettings returns to the
    /// plugin-facing IAutoAdditionSettings.
    /// </summary>
    IAutoAdditionSettings IOperationServiceInternal.TryGetAutoAdditionSettings()
    {
      var requestId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("TryGetAutoAdditionSettings", new Dictionary<string, object>
      {
          { "ApiVersion", "V10Preview1" },
          { "Plugin.name", plugin.Name },
          { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method TryGetAutoAdditionSettings from plugin “{plugin.Name}” ({requestId})");

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling TryGetAutoAdditionSettings operation", plugin.Name);

        var result = new Projector().CreateFrom(Services.AutoAdditionSettings.TryGetAdditionSettings());

        Log.Trace($"End method TryGetAutoAdditionSettings from plugin “{plugin.Name}” with {result} ({requestId})");

        return result;
      }
    }

    /// <summary>
    /// Stores the given id as the delivery terminal id. This is the only call in this part of the
    /// class that changes state instead of reading it.
    /// </summary>
    void IOperationServiceInternal.RegisterDeliveryTerminal(Guid deliveryTerminalId)
    {
      var requestId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("RegisterDeliveryTerminal", new Dictionary<string, object>
      {
          { "ApiVersion", "V10Preview1" },
          { "Plugin.name", plugin.Name },
          { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method RegisterDeliveryTerminal from plugin “{plugin.Name}” with argument(s) deliveryTerminalId=\"{deliveryTerminalId}\" ({requestId})");

      // Only the default operation service, where extensionPoint is None, may register. An
      // instance created for a notification event handler throws InvalidOperationException here,
      // after the metric and start trace but before the guarded scope is entered.
      if (extensionPoint != ExtensionPoints.None)
        throw new InvalidOperationException("Method “RegisterDeliveryTerminal” cannot be called using operation service of notification event handler, use default operation service.");

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling RegisterDeliveryTerminal operation", plugin.Name);

        // The id is handed to Services.DeliveryTerminals as given; this method does no validation
        // of the Guid itself.
        Services.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);

        // Nothing is returned, so the end trace carries no result value.
        Log.Trace($"End method RegisterDeliveryTerminal from plugin “{plugin.Name}” ({requestId})");
      }
    }

    /// <summary>
    /// Looks up one external data value of an order by key. Both order and key are checked for
    /// null, but an empty key is passed on to the internal lookup.
    /// </summary>
    string IOperationServiceInternal.TryGetOrderExternalDataByKey(IOrder order, string key)
    {
      var requestId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("TryGetOrderExternalDataByKey", new Dictionary<string, object>
      {
          { "ApiVersion", "V10Preview1" },
          { "Plugin.name", plugin.Name },
          { "Plugin.version", plugin.Version }
      });
      // The key is written to the trace verbatim along with the order id.
      Log.Trace($"Start method TryGetOrderExternalDataByKey from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" key=\"{key}\" ({requestId})");

      if (order == null)
        throw new ArgumentNullException(nameof(order));

      if (key == null)
        throw new ArgumentNullException(nameof(key));

      // Resolves the plugin's order to its internal source after both argument checks have passed.
      var orderSource = GetOrderSource(order);

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling TryGetOrderExternalDataByKey operation", plugin.Name);

        // The string from the internal lookup is returned as is, with no Projector step.
        var result = TryGetOrderExternalDataByKey(orderSource, key);

        Log.Trace($"End method TryGetOrderExternalDataByKey from plugin “{plugin.Name}” with {result} ({requestId})");

        return result;
      }
    }

    /// <summary>
    /// Returns all external data of an order as a key-to-value map. publicDataOnly is forwarded
    /// unchanged to the internal GetOrderAllExternalData.
    /// </summary>
    IReadOnlyDictionary<string, string> IOperationServiceInternal.GetOrderAllExternalData(IOrder order, bool publicDataOnly)
    {
      var requestId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetOrderAllExternalData", new Dictionary<string, object>
      {
          { "ApiVersion", "V10Preview1" },
          { "Plugin.name", plugin.Name },
          { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method GetOrderAllExternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" publicDataOnly=\"{publicDataOnly}\" ({requestId})");

      if (order == null)
        throw new ArgumentNullException(nameof(order));

      var orderSource = GetOrderSource(order);

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetOrderAllExternalData operation", plugin.Name);

        var result = GetOrderAllExternalData(orderSource, publicDataOnly);

        // The end trace interpolates the dictionary object itself rather than a count of its
        // entries.
        Log.Trace($"End method GetOrderAllExternalData from plugin “{plugin.Name}” with {result} ({requestId})");

        return result;
      }
    }

    /// <summary>
    /// Lists the removal types that are not deleted and are flagged IsAvailableForManualInFront,
    /// each projected to IRemovalType.
    /// </summary>
    IReadOnlyList<IRemovalType> IOperationServiceInternal.GetActiveRemovalTypes()
    {
      var requestId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetActiveRemovalTypes", new Dictionary<string, object>
      {
          { "ApiVersion", "V10Preview1" },
          { "Plugin.name", plugin.Name },
          { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method GetActiveRemovalTypes from plugin “{plugin.Name}” ({requestId})");

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetActiveRemovalTypes operation", plugin.Name);

        var projector = new Projector();
        // The filter is applied by GetAllNotDeleted on Services.ServerEntities. AsEnumerable then
        // exposes the result as a plain sequence, which is projected and copied here.
        var results = Services.ServerEntities
                .GetAllNotDeleted<EntityData.IRemovalType>(x => x.IsAvailableForManualInFront)
                .AsEnumerable()
                .Select(e => projector.CreateFrom(e)).ToList();

        // Only the number of matching removal types is traced.
        Log.Trace($"End method GetActiveRemovalTypes from plugin “{plugin.Name}” with {results.Count} items ({requestId})");

        return results;
      }
    }
  }
}
