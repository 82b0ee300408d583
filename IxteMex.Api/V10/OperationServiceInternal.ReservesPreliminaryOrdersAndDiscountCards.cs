/*
 * Exposes the V10 plugin operations for reserves, cafe session state, order cooking groups,
 * preliminary orders, discount cards and order clients, each as an explicit interface method that
 * wraps a same-named inner method of this partial class. Every wrapper records a tagged metric
 * with the API version and the plugin's name and version, then writes a start trace tagged with a
 * fresh Guid, and then checks its reference arguments for null where it checks them.
 * Plugin-supplied interface objects are turned into internal entities through the Get...Source
 * helpers. The inner call then runs inside a PreventDisposing scope, and returned entities are
 * mapped back to plugin types by a new Data.Projector. CancelReserve, TryGetReserveByExternalId,
 * CreateDiscountCard and UpdateDiscountCard also require the shared extensionPoint field to be
 * ExtensionPoints.None; otherwise they throw InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.Data;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10
{
  internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
  {
    /// <summary>
    /// Checks credentials before reserve, so a call with both null reports credentials. Only the
    /// default operation service can cancel: any other extensionPoint value skips the block and
    /// reaches the throw after it. The reserve is resolved to its entity before the
    /// PreventDisposing scope is entered, and the user is resolved from the credentials inside it.
    /// </summary>
    void IOperationServiceInternal.CancelReserve(IReserve reserve, ReserveCancelReason reason, ICredentials credentials)
    {
      // The same Guid appears in the start and end traces, so the two lines can be matched up. If
      // anything throws in between, no end trace is written, and an unmatched start marks a failed
      // call.
      var guid = Guid.NewGuid();
      // The metric is recorded before any validation, so calls that are later rejected for null
      // arguments or the wrong extension point still count.
      BrarovoMetrics.RecordWithTags("CancelReserve", new Dictionary<string, object>
      {
        { "ApiVersion", "V10" },
        { "Plugin.name", plugin.Name },
        { "Plugin.version", plugin.Version }
      });
      // The trace runs before the null checks, which is why it reads reserve?.Id instead of
      // reserve.Id.
      Log.Trace($"Start method CancelReserve from plugin “{plugin.Name}” with argument(s) reserve=\"{reserve?.Id}\" reason=\"{reason}\" ({guid})");
      if (credentials == null)
        throw new ArgumentNullException(nameof(credentials));
      if (reserve == null)
        throw new ArgumentNullException(nameof(reserve));
      if (extensionPoint == ExtensionPoints.None)
      {
        // The entity lookup happens outside the PreventDisposing scope, so anything it throws
        // leaves the method before the scope is opened.
        var bookedTableEntity = GetReserveSource(reserve);
        using (PreventDisposing())
        {
          // The user is resolved inside the scope and just before the cancel call, after the
          // reserve entity is already known.
          var user = GetUser(credentials);
          Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation", plugin.Name);
          CancelReserve(user, bookedTableEntity, reason);
          Log.Trace($"End method CancelReserve from plugin “{plugin.Name}” ({guid})");
        }
        return;
      }
      throw new InvalidOperationException("Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service.");
    }

    /// <summary>
    /// Gated by the extension point like CancelReserve, but it has no credentials and no null
    /// checks because its only argument is a Guid value. Whatever the inner lookup returns is
    /// passed through the projector unchanged in meaning.
    /// </summary>
    IReserve IOperationServiceInternal.TryGetReserveByExternalId(Guid externalId)
    {
      var guid = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("TryGetReserveByExternalId", new Dictionary<string, object>
      {
        { "ApiVersion", "V10" },
        { "Plugin.name", plugin.Name },
        { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method TryGetReserveByExternalId from plugin “{plugin.Name}” with argument(s) externalId=\"{externalId}\" ({guid})");
      if (extensionPoint == ExtensionPoints.None)
      {
        using (PreventDisposing())
        {
          Log.DebugFormat("Plugin “{0}” is calling TryGetReserveByExternalId operation", plugin.Name);
          // A new projector is created on each call, so no projection state is carried from one
          // plugin call to the next.
          var projector = new Data.Projector();
          var result = projector.CreateFrom(TryGetReserveByExternalId(externalId));
          Log.Trace($"End method TryGetReserveByExternalId from plugin “{plugin.Name}” with {result} ({guid})");
          return result;
        }
      }
      throw new InvalidOperationException("Method “TryGetReserveByExternalId” cannot be called using operation service of notification event handler, use default operation service.");
    }

    /// <summary>
    /// This read-only query has no extension-point gate, so a notification handler's operation
    /// service can call it as well as the default one. The inner result is returned as is.
    /// </summary>
    bool IOperationServiceInternal.IsAllCafeSessionsOpen()
    {
      var guid = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("IsAllCafeSessionsOpen", new Dictionary<string, object>
      {
        { "ApiVersion", "V10" },
        { "Plugin.name", plugin.Name },
        { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method IsAllCafeSessionsOpen from plugin “{plugin.Name}” ({guid})");
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsOpen operation", plugin.Name);
        var result = IsAllCafeSessionsOpen();
        Log.Trace($"End method IsAllCafeSessionsOpen from plugin “{plugin.Name}” with {result} ({guid})");
        return result;
      }
    }

    /// <summary>
    /// Mirrors IsAllCafeSessionsOpen: no gate, no arguments, and the inner bool is returned
    /// unchanged.
    /// </summary>
    bool IOperationServiceInternal.IsAllCafeSessionsClosed()
    {
      var guid = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("IsAllCafeSessionsClosed", new Dictionary<string, object>
      {
        { "ApiVersion", "V10" },
        { "Plugin.name", plugin.Name },
        { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method IsAllCafeSessionsClosed from plugin “{plugin.Name}” ({guid})");
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsClosed operation", plugin.Name);
        var result = IsAllCafeSessionsClosed();
        Log.Trace($"End method IsAllCafeSessionsClosed from plugin “{plugin.Name}” with {result} ({guid})");
        return result;
      }
    }

    /// <summary>
    /// Same shape as the two session queries. It has no gate and no arguments, and the inner bool
    /// is passed straight back.
    /// </summary>
    bool IOperationServiceInternal.IsMultiCashRegisterConfiguration()
    {
      var guid = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("IsMultiCashRegisterConfiguration", new Dictionary<string, object>
      {
        { "ApiVersion", "V10" },
        { "Plugin.name", plugin.Name },
        { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method IsMultiCashRegisterConfiguration from plugin “{plugin.Name}” ({guid})");
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling IsMultiCashRegisterConfiguration operation", plugin.Name);
        var result = IsMultiCashRegisterConfiguration();
        Log.Trace($"End method IsMultiCashRegisterConfiguration from plugin “{plugin.Name}” with {result} ({guid})");
        return result;
      }
    }

    /// <summary>
    /// Resolves the order to its entity before the scope and returns the inner nested lists
    /// directly, without a projector. The entity lookup runs outside the PreventDisposing scope.
    /// </summary>
    IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IOrder order)
    {
      var guid = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetOrderItemProductGroups", new Dictionary<string, object>
      {
        { "ApiVersion", "V10" },
        { "Plugin.name", plugin.Name },
        { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method GetOrderItemProductGroups from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({guid})");
      if (order == null)
        throw new ArgumentNullException(nameof(order));
      var baseOrderEntity = GetOrderSource(order);
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetOrderItemProductGroups operation", plugin.Name);
        var result = GetOrderItemProductGroups(baseOrderEntity);
        Log.Trace($"End method GetOrderItemProductGroups from plugin “{plugin.Name}” with {result} ({guid})");
        return result;
      }
    }

    /// <summary>
    /// No DebugFormat line is written here, unlike most wrappers; only the start and end traces
    /// record the call.
    /// </summary>
    IReadOnlyList<IPreliminaryOrder> IOperationServiceInternal.GetPreliminaryOrders()
    {
      var guid = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetPreliminaryOrders", new Dictionary<string, object>
      {
        { "ApiVersion", "V10" },
        { "Plugin.name", plugin.Name },
        { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method GetPreliminaryOrders from plugin “{plugin.Name}” ({guid})");
      using (PreventDisposing())
      {
        var projector = new Data.Projector();
        // ToList forces every projection to run while the PreventDisposing scope is still open. It
        // also gives the Count used by the end trace, so three preliminary orders log "with 3
        // items".
        var result = GetPreliminaryOrders().Select(e => projector.CreateFrom(e)).ToList();
        Log.Trace($"End method GetPreliminaryOrders from plugin “{plugin.Name}” with {result.Count} items ({guid})");
        return result;
      }
    }

    /// <summary>
    /// Unlike the Get variant in the wrapper below it, this Try variant is not gated, but both
    /// differ only in which inner lookup they project. Neither checks the extension point.
    /// </summary>
    IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id)
    {
      var guid = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetPreliminaryOrderById", new Dictionary<string, object>
      {
        { "ApiVersion", "V10" },
        { "Plugin.name", plugin.Name },
        { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method GetPreliminaryOrderById from plugin “{plugin.Name}” with argument(s) id=\"{id}\" ({guid})");
      using (PreventDisposing())
      {
        var projector = new Data.Projector();
        var result = projector.CreateFrom(GetPreliminaryOrderById(id));
        Log.Trace($"End method GetPreliminaryOrderById from plugin “{plugin.Name}” with {result} ({guid})");
        return result;
      }
    }

    /// <summary>
    /// Passes the inner Try lookup's result through the projector; how a missing id is reported
    /// depends on that inner method.
    /// </summary>
    IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id)
    {
      var guid = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("TryGetPreliminaryOrderById", new Dictionary<string, object>
      {
        { "ApiVersion", "V10" },
        { "Plugin.name", plugin.Name },
        { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method TryGetPreliminaryOrderById from plugin “{plugin.Name}” with argument(s) id=\"{id}\" ({guid})");
      using (PreventDisposing())
      {
        var projector = new Data.Projector();
        var result = projector.CreateFrom(TryGetPreliminaryOrderById(id));
        Log.Trace($"End method TryGetPreliminaryOrderById from plugin “{plugin.Name}” with {result} ({guid})");
        return result;
      }
    }

    /// <summary>
    /// Only products is checked for null. The number and originName values are forwarded as given,
    /// including null or empty strings, and the call is not gated by the extension point.
    /// </summary>
    IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder(string number, string originName, IReadOnlyList<PreliminaryOrderItemProduct> products)
    {
      var guid = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("CreatePreliminaryOrder", new Dictionary<string, object>
      {
        { "ApiVersion", "V10" },
        { "Plugin.name", plugin.Name },
        { "Plugin.version", plugin.Version }
      });
      // The trace uses the LINQ Count and falls back to the text "null" when products is missing,
      // so a two-item list logs "products within 2 items". This runs before the null check below.
      Log.Trace($"Start method CreatePreliminaryOrder from plugin “{plugin.Name}” with argument(s) number=\"{number}\" originName=\"{originName}\" products within {products?.Count().ToString() ?? "null"} items ({guid})");
      if (products == null)
        throw new ArgumentNullException(nameof(products));
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", plugin.Name);
        var projector = new Data.Projector();
        var result = projector.CreateFrom(CreatePreliminaryOrder(number, originName, products));
        Log.Trace($"End method CreatePreliminaryOrder from plugin “{plugin.Name}” with {result} ({guid})");
        return result;
      }
    }

    /// <summary>
    /// Resolves the plugin's preliminary order to its entity and deletes it through the inner
    /// method. It checks order for null first and does not check the extension point.
    /// </summary>
    void IOperationServiceInternal.DeletePreliminaryOrder(IPreliminaryOrder order)
    {
      var guid = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("DeletePreliminaryOrder", new Dictionary<string, object>
      {
        { "ApiVersion", "V10" },
        { "Plugin.name", plugin.Name },
        { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method DeletePreliminaryOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({guid})");
      if (order == null)
        throw new ArgumentNullException(nameof(order));
      // The entity lookup runs before the scope, so an order that cannot be resolved never reaches
      // the inner delete.
      var preliminaryOrderEntity = GetPreliminaryOrderSource(order);
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name);
        DeletePreliminaryOrder(preliminaryOrderEntity);
        Log.Trace($"End method DeletePreliminaryOrder from plugin “{plugin.Name}” ({guid})");
      }
    }

    /// <summary>
    /// Replaces the number, origin name and product list of an existing preliminary order. Only
    /// order and newProducts are checked for null, in that order; newNumber and newOriginName are
    /// forwarded unchecked.
    /// </summary>
    void IOperationServiceInternal.ChangePreliminaryOrder(IPreliminaryOrder order, string newNumber, string newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
    {
      var guid = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("ChangePreliminaryOrder", new Dictionary<string, object>
      {
        { "ApiVersion", "V10" },
        { "Plugin.name", plugin.Name },
        { "Plugin.version", plugin.Version }
      });
      // Like CreatePreliminaryOrder's trace, this one logs the new product count, or "null",
      // before the null checks run.
      Log.Trace($"Start method ChangePreliminaryOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" newNumber=\"{newNumber}\" newOriginName=\"{newOriginName}\" newProducts within {newProducts?.Count().ToString() ?? "null"} items ({guid})");
      if (order == null)
        throw new ArgumentNullException(nameof(order));
      if (newProducts == null)
        throw new ArgumentNullException(nameof(newProducts));
      // Resolved outside the PreventDisposing scope, matching DeletePreliminaryOrder.
      var preliminaryOrderEntity = GetPreliminaryOrderSource(order);
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name);
        ChangePreliminaryOrder(preliminaryOrderEntity, newNumber, newOriginName, newProducts);
        Log.Trace($"End method ChangePreliminaryOrder from plugin “{plugin.Name}” ({guid})");
      }
    }

    /// <summary>
    /// Takes no arguments and returns nothing, so the wrapper only adds the metric, the traces and
    /// the PreventDisposing scope around the inner call.
    /// </summary>
    void IOperationServiceInternal.EnablePreliminaryOrdersScreen()
    {
      var guid = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("EnablePreliminaryOrdersScreen", new Dictionary<string, object>
      {
        { "ApiVersion", "V10" },
        { "Plugin.name", plugin.Name },
        { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method EnablePreliminaryOrdersScreen from plugin “{plugin.Name}” ({guid})");
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name);
        EnablePreliminaryOrdersScreen();
        Log.Trace($"End method EnablePreliminaryOrdersScreen from plugin “{plugin.Name}” ({guid})");
      }
    }

    /// <summary>
    /// A null cardNumber is rejected, but an empty string is passed on to the inner search. The
    /// call is not gated by the extension point, and the inner result is projected before being
    /// returned.
    /// </summary>
    IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(string cardNumber)
    {
      var guid = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("SearchDiscountCardByNumber", new Dictionary<string, object>
      {
        { "ApiVersion", "V10" },
        { "Plugin.name", plugin.Name },
        { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method SearchDiscountCardByNumber from plugin “{plugin.Name}” with argument(s) cardNumber=\"{cardNumber}\" ({guid})");
      if (cardNumber == null)
        throw new ArgumentNullException(nameof(cardNumber));
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling SearchDiscountCardByNumber operation", plugin.Name);
        var projector = new Data.Projector();
        var result = projector.CreateFrom(SearchDiscountCardByNumber(cardNumber));
        Log.Trace($"End method SearchDiscountCardByNumber from plugin “{plugin.Name}” with {result} ({guid})");
        return result;
      }
    }

    /// <summary>
    /// The card number and owner name are required, and both are checked before the extension-point
    /// gate. The price category and discount type are optional; a null one is passed to the inner
    /// create as a null entity.
    /// </summary>
    IDiscountCard IOperationServiceInternal.CreateDiscountCard(string cardNumber, string ownerName, IPriceCategory priceCategory, IDiscountType discountType)
    {
      var guid = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("CreateDiscountCard", new Dictionary<string, object>
      {
        { "ApiVersion", "V10" },
        { "Plugin.name", plugin.Name },
        { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method CreateDiscountCard from plugin “{plugin.Name}” with argument(s) cardNumber=\"{cardNumber}\" ownerName=\"{ownerName}\" priceCategory=\"{priceCategory?.Id}\" discountType=\"{discountType?.Id}\" ({guid})");
      if (cardNumber == null)
        throw new ArgumentNullException(nameof(cardNumber));
      if (ownerName == null)
        throw new ArgumentNullException(nameof(ownerName));
      if (extensionPoint == ExtensionPoints.None)
      {
        // A null argument stays null instead of going through GetPriceCategorySource, so leaving
        // out the price category never triggers a lookup. The discount type on the next line is
        // handled the same way.
        var priceCategoryEntity = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
        var cardDiscountType = discountType == null ? null : GetDiscountTypeSource(discountType);
        using (PreventDisposing())
        {
          Log.DebugFormat("Plugin “{0}” is calling CreateDiscountCard operation", plugin.Name);
          var projector = new Data.Projector();
          var result = projector.CreateFrom(CreateDiscountCard(cardNumber, ownerName, priceCategoryEntity, cardDiscountType));
          Log.Trace($"End method CreateDiscountCard from plugin “{plugin.Name}” with {result} ({guid})");
          return result;
        }
      }
      throw new InvalidOperationException("Method “CreateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
    }

    /// <summary>
    /// The card is found by id, so only ownerName is null-checked. Note the naming swap: the
    /// parameter cardDiscountType becomes the local discountType passed to the inner update, which
    /// is the reverse of CreateDiscountCard.
    /// </summary>
    IDiscountCard IOperationServiceInternal.UpdateDiscountCard(Guid id, string ownerName, IPriceCategory priceCategory, IDiscountType cardDiscountType)
    {
      var guid = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("UpdateDiscountCard", new Dictionary<string, object>
      {
        { "ApiVersion", "V10" },
        { "Plugin.name", plugin.Name },
        { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method UpdateDiscountCard from plugin “{plugin.Name}” with argument(s) id=\"{id}\" ownerName=\"{ownerName}\" priceCategory=\"{priceCategory?.Id}\" cardDiscountType=\"{cardDiscountType?.Id}\" ({guid})");
      if (ownerName == null)
        throw new ArgumentNullException(nameof(ownerName));
      if (extensionPoint == ExtensionPoints.None)
      {
        // As in CreateDiscountCard, each null optional argument is forwarded as null, and both
        // lookups run before the PreventDisposing scope.
        var priceCategoryEntity = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
        var discountType = cardDiscountType == null ? null : GetDiscountTypeSource(cardDiscountType);
        using (PreventDisposing())
        {
          Log.DebugFormat("Plugin “{0}” is calling UpdateDiscountCard operation", plugin.Name);
          var projector = new Data.Projector();
          var result = projector.CreateFrom(UpdateDiscountCard(id, ownerName, priceCategoryEntity, discountType));
          Log.Trace($"End method UpdateDiscountCard from plugin “{plugin.Name}” with {result} ({guid})");
          return result;
        }
      }
      throw new InvalidOperationException("Method “UpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
    }

    /// <summary>
    /// Checks credentials, then order, then client, so the first null among them is the one
    /// reported. The call is not gated by the extension point.
    /// </summary>
    bool IOperationServiceInternal.AddClientToOrder(IOrder order, IClient client, ICredentials credentials)
    {
      var guid = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("AddClientToOrder", new Dictionary<string, object>
      {
        { "ApiVersion", "V10" },
        { "Plugin.name", plugin.Name },
        { "Plugin.version", plugin.Version }
      });
      Log.Trace($"Start method AddClientToOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" client=\"{client?.Id}\" ({guid})");
      if (credentials == null)
        throw new ArgumentNullException(nameof(credentials));
      if (order == null)
        throw new ArgumentNullException(nameof(order));
      if (client == null)
        throw new ArgumentNullException(nameof(client));
      // Both entities are resolved before the scope, so a client that cannot be resolved stops the
      // call before the user lookup runs.
      var baseOrderEntity = GetOrderSource(order);
      var customerEntity = GetClientSource(client);
      using (PreventDisposing())
      {
        // The user comes from the credentials inside the scope and is passed first to the inner
        // call. Its bool result is returned without projection.
        var user = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling AddClientToOrder operation", plugin.Name);
        var result = AddClientToOrder(user, baseOrderEntity, customerEntity);
        Log.Trace($"End method AddClientToOrder from plugin “{plugin.Name}” with {result} ({guid})");
        return result;
      }
    }
  }
}
