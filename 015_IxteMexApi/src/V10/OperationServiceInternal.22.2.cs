/*
 * Explicit implementations of IOperationServiceInternal for changing kitchen item processing
 * status, listing kitchen statuses, opening and closing personal sessions, reading user roles,
 * looking up allergen groups and running order, payment-screen and UI callbacks, each forwarding
 * to a same-named overload elsewhere in this partial class. Each method follows one sequence: make
 * a call id, record a metric tagged with API version and the plugin's name and version, write a
 * start trace, validate arguments, and then do the work inside a using block over
 * PreventDisposing(). The shared fields plugin and extensionPoint feed the tags, log text and
 * checks. The metric and start trace come before validation, so rejected calls are still counted
 * and traced.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

using log4net;

using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Menu;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Helpers;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

using IOrder = IxteMex.Api.Data.Orders.IOrder;

// ReSharper disable ForCanBeConvertedToForeach

namespace IxteMex.Api.V10 {

  [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
  internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {

    /// <summary>
    /// Entry point without credentials, taking the order as an API object; the inner overload
    /// receives the order source and no user.
    /// </summary>
    bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(
      IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus) {

      // The id appears in both the start and end traces, so the pair for one call can be matched
      // in the log when calls interleave.
      Guid methodCallId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("ChangeKitchenOrderItemsProcessingStatus", new Dictionary<string, object>() { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

      // The trace runs before the null checks, which is why it uses order?.Id and null-guarded
      // counts. For example, with three cooking items and separateModifiers null, it logs
      // "cookingItems within 3 items separateModifiers within null items" and the check below then
      // throws for separateModifiers.
      Log.Trace(string.Format("Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with argument(s) order=\"{1}\" cookingItems within {2} items separateModifiers within {3} items newStatus=\"{4}\" ({5})", plugin.Name, order?.Id, cookingItems == null ? "null" : cookingItems.Count().ToString(), separateModifiers == null ? "null" : separateModifiers.Count().ToString(), newStatus, methodCallId));
      // Checks run in declared order, so the first null argument decides which parameter name the
      // ArgumentNullException reports.
      if (order == null)
        throw new ArgumentNullException("order");
      if (cookingItems == null)
        throw new ArgumentNullException("cookingItems");
      if (separateModifiers == null)
        throw new ArgumentNullException("separateModifiers");

      // The order is converted to its source before the using block is entered, so a failure here
      // stops the call before any work inside that scope begins.
      var orderSource = GetKitchenOrderSource(order);
      // The disposable from PreventDisposing() is released when this block exits, whether by
      // return or by exception.
      using (PreventDisposing()) {
        Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
        var result = ChangeKitchenOrderItemsProcessingStatus(orderSource, cookingItems, separateModifiers, newStatus);
        // This end trace is written only if the inner call returns, so a thrown exception leaves a
        // start trace with no matching end.
        Log.Trace(string.Format("End method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with {1} ({2})", plugin.Name, result, methodCallId));
        return result;
      }
    }

    /// <summary>
    /// Same as the overload without credentials, except the inner call also receives the user
    /// resolved from the credentials.
    /// </summary>
    bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order,
                                                                             IReadOnlyList<IKitchenOrderCookingItem> cookingItems,
                                                                             IReadOnlyList<IKitchenOrderModifierItem> separateModifiers,
                                                                             KitchenOrderItemProcessingStatus newStatus,
                                                                             ICredentials credentials) {
      Guid methodCallId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("ChangeKitchenOrderItemsProcessingStatus", new Dictionary<string, object>() { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

      Log.Trace(string.Format("Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with argument(s) order=\"{1}\" cookingItems within {2} items separateModifiers within {3} items newStatus=\"{4}\" ({5})", plugin.Name, order?.Id, cookingItems == null ? "null" : cookingItems.Count().ToString(), separateModifiers == null ? "null" : separateModifiers.Count().ToString(), newStatus, methodCallId));
      // Credentials are checked first, so a call with both credentials and order null reports
      // "credentials".
      if (credentials == null)
        throw new ArgumentNullException("credentials");
      if (order == null)
        throw new ArgumentNullException("order");
      if (cookingItems == null)
        throw new ArgumentNullException("cookingItems");
      if (separateModifiers == null)
        throw new ArgumentNullException("separateModifiers");


      var orderSource = GetKitchenOrderSource(order);
      using (PreventDisposing()) {
        // The user is resolved inside the using block, so the PreventDisposing scope also covers
        // any failure in GetUser.
        var user = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
        var result = ChangeKitchenOrderItemsProcessingStatus(user, orderSource, cookingItems, separateModifiers, newStatus);
        Log.Trace(string.Format("End method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with {1} ({2})", plugin.Name, result, methodCallId));
        return result;
      }
    }

    /// <summary>
    /// Overload taking the kitchen order by id; the id is forwarded unchanged, with no lookup and
    /// no check for Guid.Empty here.
    /// </summary>
    bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(Guid kitchenOrderId,
                                                                             IReadOnlyList<IKitchenOrderCookingItem> cookingItems,
                                                                             IReadOnlyList<IKitchenOrderModifierItem> separateModifiers,
                                                                             KitchenOrderItemProcessingStatus newStatus) {

      Guid methodCallId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("ChangeKitchenOrderItemsProcessingStatus", new Dictionary<string, object>() { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

      Log.Trace(string.Format("Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with argument(s) kitchenOrderId=\"{1}\" cookingItems within {2} items separateModifiers within {3} items newStatus=\"{4}\" ({5})", plugin.Name, kitchenOrderId, cookingItems == null ? "null" : cookingItems.Count().ToString(), separateModifiers == null ? "null" : separateModifiers.Count().ToString(), newStatus, methodCallId));
      // No order argument exists to check; only the two lists are validated before the inner call.
      if (cookingItems == null)
        throw new ArgumentNullException("cookingItems");
      if (separateModifiers == null)
        throw new ArgumentNullException("separateModifiers");

      using (PreventDisposing()) {
        Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
        var result = ChangeKitchenOrderItemsProcessingStatus(kitchenOrderId, cookingItems, separateModifiers, newStatus);
        Log.Trace(string.Format("End method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with {1} ({2})", plugin.Name, result, methodCallId));
        return result;
      }
    }

    /// <summary>
    /// Id-based overload with credentials, combining the user resolution of the second overload
    /// with the pass-through id of the third.
    /// </summary>
    bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(Guid kitchenOrderId,
                                                                             IReadOnlyList<IKitchenOrderCookingItem> cookingItems,
                                                                             IReadOnlyList<IKitchenOrderModifierItem> separateModifiers,
                                                                             KitchenOrderItemProcessingStatus newStatus,
                                                                             ICredentials credentials) {
      Guid methodCallId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("ChangeKitchenOrderItemsProcessingStatus", new Dictionary<string, object>() { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

      Log.Trace(string.Format("Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with argument(s) kitchenOrderId=\"{1}\" cookingItems within {2} items separateModifiers within {3} items newStatus=\"{4}\" ({5})", plugin.Name, kitchenOrderId, cookingItems == null ? "null" : cookingItems.Count().ToString(), separateModifiers == null ? "null" : separateModifiers.Count().ToString(), newStatus, methodCallId));
      // As in the other credentials overload, credentials are validated before the item lists.
      if (credentials == null)
        throw new ArgumentNullException("credentials");
      if (cookingItems == null)
        throw new ArgumentNullException("cookingItems");
      if (separateModifiers == null)
        throw new ArgumentNullException("separateModifiers");
      // Unlike the order-object overloads, no source conversion happens before this block; the
      // whole body runs inside the scope.
      using (PreventDisposing()) {
        var user = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
        var result = ChangeKitchenOrderItemsProcessingStatus(user, kitchenOrderId, cookingItems, separateModifiers, newStatus);
        Log.Trace(string.Format("End method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with {1} ({2})", plugin.Name, result, methodCallId));
        return result;
      }
    }

    /// <summary>
    /// Returns the kitchen statuses for a section by converting the section to its source and
    /// handing that to the inner overload.
    /// </summary>
    IReadOnlyList<KitchenStatusInfo> IOperationServiceInternal.GetAvailableKitchenStatuses(IRestaurantSection restaurantSection) {
      Guid methodCallId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetAvailableKitchenStatuses", new Dictionary<string, object>() { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

      Log.Trace(string.Format("Start method GetAvailableKitchenStatuses from plugin “{0}” with argument(s) restaurantSection=\"{1}\" ({2})", plugin.Name, restaurantSection?.Id, methodCallId));
      if (restaurantSection == null)
        throw new ArgumentNullException("restaurantSection");

      // The section source is obtained before entering the PreventDisposing scope.
      var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
      using (PreventDisposing()) {
        Log.DebugFormat("Plugin “{0}” is calling GetAvailableKitchenStatuses operation", plugin.Name);
        var result = GetAvailableKitchenStatuses(restaurantSectionSource);
        // The result is formatted directly into the end trace, so the log shows its ToString()
        // output rather than an item count.
        Log.Trace(string.Format("End method GetAvailableKitchenStatuses from plugin “{0}” with {1} ({2})", plugin.Name, result, methodCallId));
        return result;
      }
    }
    
    /// <summary>
    /// Opens a personal session for an optional role and user on behalf of the caller identified by
    /// the credentials.
    /// </summary>
    bool IOperationServiceInternal.OpenPersonalSession(ICredentials credentials, IRole role, IUser user) {
      Guid methodCallId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("OpenPersonalSession", new Dictionary<string, object>() { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

      // Role and user ids are logged with ?. because both may be null; credentials are
      // deliberately left out of the trace.
      Log.Trace(string.Format("Start method OpenPersonalSession from plugin “{0}” with argument(s) role=\"{1}\" user=\"{2}\" ({3})", plugin.Name, role?.Id, user?.Id, methodCallId));
      // Only credentials are required; role and user may each be null.
      if (credentials == null)
        throw new ArgumentNullException("credentials");

      // A null role or user becomes a null source rather than being passed to the source lookups,
      // so the inner call receives null for whichever was omitted.
      var roleSource = role != null ? GetRoleSource(role) : null;
      var userSource = user != null ? GetUserSource(user) : null;

      using (PreventDisposing()) {
        // The calling user comes from the credentials and is kept separate from the user argument,
        // whose source is passed on as the session subject.
        var callingUser = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name);
        var result = OpenPersonalSession(callingUser, roleSource, userSource);
        Log.Trace(string.Format("End method OpenPersonalSession from plugin “{0}” with {1} ({2})", plugin.Name, result, methodCallId));
        return result;
      }
    }

    /// <summary>
    /// Closes a personal session; as in OpenPersonalSession, the user is optional while the
    /// credentials are required.
    /// </summary>
    bool IOperationServiceInternal.ClosePersonalSession(ICredentials credentials, IUser user) {
      Guid methodCallId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("ClosePersonalSession", new Dictionary<string, object>() { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

      Log.Trace(string.Format("Start method ClosePersonalSession from plugin “{0}” with argument(s) user=\"{1}\" ({2})", plugin.Name, user?.Id, methodCallId));
      if (credentials == null)
        throw new ArgumentNullException("credentials");

      // A null user is forwarded as a null source, for example when no specific user is given.
      var userSource = user != null ? GetUserSource(user) : null;

      using (PreventDisposing()) {
        var callingUser = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);
        var result = ClosePersonalSession(callingUser, userSource);
        Log.Trace(string.Format("End method ClosePersonalSession from plugin “{0}” with {1} ({2})", plugin.Name, result, methodCallId));
        return result;
      }
    }
    
    /// <summary>
    /// Returns the user's active roles projected into API role objects; per the annotations,
    /// neither the argument nor the result is null.
    /// </summary>
    [return: NotNull]
    IReadOnlyList<IRole> IOperationServiceInternal.GetUserRoles([NotNull] IUser user) {

      Guid methodCallId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetUserRoles", new Dictionary<string, object>() { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

      Log.Trace(string.Format("Start method GetUserRoles from plugin “{0}” with argument(s) user=\"{1}\" ({2})", plugin.Name, user?.Id, methodCallId));
      if (user == null)
        throw new ArgumentNullException("user");

      // The source lookup happens before the using block, so a failing lookup stops the call
      // before the PreventDisposing scope is entered.
      var userSource = GetUserSource(user);
      using (PreventDisposing()) {
        Log.DebugFormat("Plugin “{0}” is calling GetUserRoles operation", plugin.Name);
        // A new Projector is created for each call, so no projection state is shared between
        // calls.
        var projector = new Projector();
        // ToList enumerates eagerly, so every active role is read and projected while the
        // PreventDisposing scope is still open, not later when the caller iterates.
        var result = userSource.GetActiveRoles().Select(e => projector.CreateFrom(e)).ToList();
        // The end trace reports only the item count, e.g. "with 2 items" for a user with two
        // active roles.
        Log.Trace(string.Format("End method GetUserRoles from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, methodCallId));
        return result;
      }
    }

    /// <summary>
    /// Looks up allergen groups for an order root item and projects each into an API allergen
    /// group.
    /// </summary>
    IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByOrderRootItem([NotNull] IOrderRootItem orderRootItem) {
      Guid methodCallId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetAllergenGroupsByOrderRootItem", new Dictionary<string, object>() { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

      Log.Trace(string.Format("Start method GetAllergenGroupsByOrderRootItem from plugin “{0}” with argument(s) orderRootItem=\"{1}\" ({2})", plugin.Name, orderRootItem?.Id, methodCallId));
      // After this check the item is passed to the inner lookup as the API object itself; no
      // source conversion is done first.
      if (orderRootItem == null)
        throw new ArgumentNullException("orderRootItem");

      using (PreventDisposing()) {
        // As in GetUserRoles, a per-call Projector maps each group, and ToList completes the
        // mapping inside the scope.
        var projector = new Projector();
        var result = GetAllergenGroupsByOrderRootItem(orderRootItem).Select(e => projector.CreateFrom(e)).ToList();
        Log.Trace(string.Format("End method GetAllergenGroupsByOrderRootItem from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, methodCallId));
        return result;
      }
    }

    /// <summary>
    /// Looks up allergen groups for a set of product ids.
    /// </summary>
    IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByProductIds([NotNull] Guid[] productIds) {
      Guid methodCallId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("GetAllergenGroupsByProductIds", new Dictionary<string, object>() { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

      // The start trace logs only the number of ids, or "null", never the ids themselves.
      Log.Trace(string.Format("Start method GetAllergenGroupsByProductIds from plugin “{0}” with argument(s) productIds within {1} items ({2})", plugin.Name, productIds == null ? "null" : productIds.Count().ToString(), methodCallId));
      // Only a null array is rejected; an empty array is passed through to the inner lookup
      // unchanged.
      if (productIds == null)
        throw new ArgumentNullException("productIds");

      using (PreventDisposing()) {
        var projector = new Projector();
        var result = GetAllergenGroupsByProductIds(productIds).Select(e => projector.CreateFrom(e)).ToList();
        Log.Trace(string.Format("End method GetAllergenGroupsByProductIds from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, methodCallId));
        return result;
      }
    }

    /// <summary>
    /// Runs a plugin callback that receives the current order together with an operation service
    /// and a view manager.
    /// </summary>
    void IOperationServiceInternal.TryEditCurrentOrder([NotNull] IRemotableAction<(IOrder, IOperationService, IViewManager)> callback) {
      Guid methodCallId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("TryEditCurrentOrder", new Dictionary<string, object>() { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

      // The callback is formatted with its own ToString(), so the log shows whatever text the
      // callback object provides.
      Log.Trace(string.Format("Start method TryEditCurrentOrder from plugin “{0}” with argument(s) callback=\"{1}\" ({2})", plugin.Name, callback, methodCallId));
      // The null check runs before the extension point check, so a null callback is reported as
      // null even when this service comes from a notification handler.
      if (callback == null)
        throw new ArgumentNullException("callback");

      // This operation is allowed only when extensionPoint is ExtensionPoints.None; any other
      // value throws InvalidOperationException and asks the plugin to use the default operation
      // service.
      if (extensionPoint != ExtensionPoints.None)
        throw new InvalidOperationException(string.Format("Method “{0}” cannot be called using operation service of notification event handler, use default operation service.", "TryEditCurrentOrder"));

      using (PreventDisposing()) {
        Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentOrder operation", plugin.Name);
        // InvokeRemotable wraps the plugin callback, and the wrapped result is handed to the inner
        // TryEditCurrentOrder; the end trace follows only if that call returns.
        TryEditCurrentOrder(callback.InvokeRemotable<(IOrder, IOperationService, IViewManager)>());
        Log.Trace(string.Format("End method TryEditCurrentOrder from plugin “{0}” ({1})", plugin.Name, methodCallId));
      }
    }

    /// <summary>
    /// Like TryEditCurrentOrder, but the callback also receives the payment screen context and
    /// returns a collection of (Guid, decimal) pairs to the inner method.
    /// </summary>
    void IOperationServiceInternal.TryEditCurrentPaymentScreen([NotNull] IRemotableFunc<(IOrder, IPaymentScreenUpdatedContext, IOperationService, IViewManager), IReadOnlyCollection<(Guid, decimal)>> callback) {
      Guid methodCallId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("TryEditCurrentPaymentScreen", new Dictionary<string, object>() { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

      Log.Trace(string.Format("Start method TryEditCurrentPaymentScreen from plugin “{0}” with argument(s) callback=\"{1}\" ({2})", plugin.Name, callback, methodCallId));
      if (callback == null)
        throw new ArgumentNullException("callback");

      // The same extension point rule applies: the call is rejected unless extensionPoint is
      // ExtensionPoints.None.
      if (extensionPoint != ExtensionPoints.None)
        throw new InvalidOperationException(string.Format("Method “{0}” cannot be called using operation service of notification event handler, use default operation service.", "TryEditCurrentPaymentScreen"));

      using (PreventDisposing()) {
        Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentPaymentScreen operation", plugin.Name);
        // The wrapper is created with the callback's full argument tuple and return type, so the
        // inner method can read the pairs the plugin returns.
        TryEditCurrentPaymentScreen(callback.InvokeRemotable<(IOrder, IPaymentScreenUpdatedContext, IOperationService, IViewManager), IReadOnlyCollection<(Guid, decimal)>>());
        Log.Trace(string.Format("End method TryEditCurrentPaymentScreen from plugin “{0}” ({1})", plugin.Name, methodCallId));
      }
    }

    /// <summary>
    /// Runs a plugin callback that receives only a view manager, subject to the same null and
    /// extension point checks as the other callback methods.
    /// </summary>
    void IOperationServiceInternal.TryExecuteUiOperation([NotNull] IRemotableAction<IViewManager> callback) {
      Guid methodCallId = Guid.NewGuid();
      BrarovoMetrics.RecordWithTags("TryExecuteUiOperation", new Dictionary<string, object>() { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

      Log.Trace(string.Format("Start method TryExecuteUiOperation from plugin “{0}” with argument(s) callback=\"{1}\" ({2})", plugin.Name, callback, methodCallId));
      if (callback == null)
        throw new ArgumentNullException("callback");

      // Calls made through a notification handler's service are refused here, as in the two
      // methods above.
      if (extensionPoint != ExtensionPoints.None)
        throw new InvalidOperationException(string.Format("Method “{0}” cannot be called using operation service of notification event handler, use default operation service.", "TryExecuteUiOperation"));

      using (PreventDisposing()) {
        Log.DebugFormat("Plugin “{0}” is calling TryExecuteUiOperation operation", plugin.Name);
        // Only the wrapped callback is passed on; no order, payment context or operation service
        // is supplied to it.
        TryExecuteUiOperation(callback.InvokeRemotable<IViewManager>());
        Log.Trace(string.Format("End method TryExecuteUiOperation from plugin “{0}” ({1})", plugin.Name, methodCallId));
      }
    }

  }
}
