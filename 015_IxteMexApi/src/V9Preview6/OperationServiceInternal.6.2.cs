/*
 * Plugin-facing entry points of an operation service, each forwarding to a same-named member of
 * this partial class. Most wrappers log a start trace, some check arguments, and several refuse to
 * run unless the service was created for ExtensionPoints.ApiOperationService. Each then makes the
 * forwarded call inside a PreventDisposing scope and logs an end trace. User and section arguments
 * are mapped through GetUserSource and GetRestaurantSectionSource before that scope opens. Kitchen
 * orders and tables are converted by a fresh Data.Projector. A static constructor sets the shared
 * Log, and a nested lock-holder wrapper reports success but releases nothing.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxteMex.Api.V9Preview6 {

  internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
    #region IOperationServiceInternal Members

    /// <summary>
    /// The extension-point guard runs before the PreventDisposing scope opens, so a call made
    /// through a notification handler's service throws without entering the scope or reaching the
    /// forwarded member.
    /// </summary>
    void IOperationServiceInternal.ResetOrderCounter() {
      Log.Trace("Start method ResetOrderCounter");
      if (extensionPoint != ExtensionPoints.ApiOperationService)
        throw new InvalidOperationException("Method “ResetOrderCounter” cannot be called using operation service of notification event handler, use default operation service.");
      // The scope object is disposed when the block exits, including when the forwarded call
      // throws. In that case the end trace below is skipped, so a missing end line in the log
      // marks a failed call.
      using (PreventDisposing()) {
        Log.DebugFormat(@"Plugin “{0}” is calling ResetOrderCounter operation", plugin.Name);
        ResetOrderCounter();
        Log.Trace("End method ResetOrderCounter");
      }
    }
    /// <summary>
    /// This wrapper has no extension-point guard and no plugin debug line, so it works the same
    /// from the default service and from a notification handler's service.
    /// </summary>
    IReadOnlyList<Api.Data.Orders.CardLoyaltyDiscount> IOperationServiceInternal.GetCardLoyaltyDiscounts(Guid orderId) {
      Log.Trace($@"Start method GetCardLoyaltyDiscounts with argument(s) orderId={orderId} ");
      using (PreventDisposing()) {
        var _res = GetCardLoyaltyDiscounts(orderId);
        Log.Trace($"End method GetCardLoyaltyDiscounts with {_res}");
        return _res;
      }
    }
    /// <summary>
    /// The includeExternalData flag is passed through unchanged, and the collection is returned
    /// exactly as the forwarded member produced it.
    /// </summary>
    IReadOnlyCollection<Api.Data.Kitchen.IKitchenOrder> IOperationServiceInternal.GetKitchenOrders(bool includeExternalData) {
      Log.Trace($@"Start method GetKitchenOrders with argument(s) includeExternalData={includeExternalData} ");
      using (PreventDisposing()) {
        var _res = GetKitchenOrders(includeExternalData);
        Log.Trace($"End method GetKitchenOrders with {_res}");
        return _res;
      }
    }
    /// <summary>
    /// The order argument is forwarded without mapping, and only the result is converted by the
    /// projector, inside the scope.
    /// </summary>
    Api.Data.Kitchen.IKitchenOrder IOperationServiceInternal.TryGetKitchenOrderByOrder(Api.Data.Orders.IOrder baseOrder) {
      Log.Trace($@"Start method TryGetKitchenOrderByOrder with argument(s) baseOrder={baseOrder} ");
      using (PreventDisposing()) {
        // A new projector is built for each call, so no conversion state carries over between
        // calls.
        var projector = new Data.Projector();
        var _res = projector.CreateFrom(TryGetKitchenOrderByOrder(baseOrder));
        Log.Trace($"End method TryGetKitchenOrderByOrder with {_res}");
        return _res;
      }
    }
    /// <summary>
    /// The subscription wrappers below have no extension-point guard, so plugins can reach them
    /// from either kind of operation service.
    /// </summary>
    IObservable<string> IOperationServiceInternal.GetExternalNotificationSubscription(string subscriptionName) {
      Log.Trace($"Start method GetExternalNotificationSubscription with argument(s) subscriptionName={subscriptionName} ");
      using (PreventDisposing()) {
        Log.DebugFormat(@"Plugin “{0}” is calling GetExternalNotificationSubscription operation", plugin.Name);
        var _res = GetExternalNotificationSubscription(subscriptionName);
        Log.Trace($"End method GetExternalNotificationSubscription with {_res}");
        return _res;
      }
    }
    void IOperationServiceInternal.InvokeExternalNotification(string subscriptionName, string notificationData) {
      Log.Trace($"Start method InvokeExternalNotification with argument(s) subscriptionName={subscriptionName} notificationData={notificationData} ");
      using (PreventDisposing()) {
        Log.DebugFormat(@"Plugin “{0}” is calling InvokeExternalNotification operation", plugin.Name);
        InvokeExternalNotification(subscriptionName, notificationData);
        Log.Trace("End method InvokeExternalNotification");
      }
    }
    IReadOnlyList<string> IOperationServiceInternal.GetAllExternalNotificationsNames() {
      Log.Trace("Start method GetAllExternalNotificationsNames");
      using (PreventDisposing()) {
        Log.DebugFormat(@"Plugin “{0}” is calling GetAllExternalNotificationsNames operation", plugin.Name);
        var _res = GetAllExternalNotificationsNames();
        Log.Trace($"End method GetAllExternalNotificationsNames with {_res}");
        return _res;
      }
    }
    /// <summary>
    /// The user argument is required and is checked before the extension-point guard. A wrong
    /// service with a null user therefore raises ArgumentNullException rather than
    /// InvalidOperationException.
    /// </summary>
    void IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume(IReadOnlyCollection<(string exciseStamp, int? pour)> egaisUnsealProductData, string fsRarId, DateTime chequeDate, Api.Data.Security.IUser user, Api.Data.Organization.Sections.IRestaurantSection section) {
      Log.Trace($@"Start method AddEgaisMarkEventForCocktailsVolume with argument(s) egaisUnsealProductData={egaisUnsealProductData} fsRarId={fsRarId} chequeDate={chequeDate} user={user} section={section} ");
      if (user == null)
        throw new ArgumentNullException(@"user");
      if (extensionPoint != ExtensionPoints.ApiOperationService)
        throw new InvalidOperationException("Method “AddEgaisMarkEventForCocktailsVolume” cannot be called using operation service of notification event handler, use default operation service.");
      // The mapping runs before the PreventDisposing scope, so an exception from GetUserSource or
      // GetRestaurantSectionSource leaves no scope to unwind.
      var userChecked = GetUserSource(user);
      // Section is optional: a null section is forwarded as null instead of being mapped.
      var sectionChecked = section != null ? GetRestaurantSectionSource(section) : null;
      using (PreventDisposing()) {
        Log.DebugFormat(@"Plugin “{0}” is calling AddEgaisMarkEventForCocktailsVolume operation", plugin.Name);
        AddEgaisMarkEventForCocktailsVolume(egaisUnsealProductData, fsRarId, chequeDate, userChecked, sectionChecked);
        Log.Trace("End method AddEgaisMarkEventForCocktailsVolume");
      }
    }
    /// <summary>
    /// Guarded like the other default-service-only members. The collection from the forwarded call
    /// is returned unchanged.
    /// </summary>
    IReadOnlyCollection<Api.Data.DataTransferObjects.AlcoholMarkingProduct> IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature() {
      Log.Trace("Start method GetAlcoholMarkingPluginNomenclature");
      if (extensionPoint != ExtensionPoints.ApiOperationService)
        throw new InvalidOperationException("Method “GetAlcoholMarkingPluginNomenclature” cannot be called using operation service of notification event handler, use default operation service.");
      using (PreventDisposing()) {
        Log.DebugFormat(@"Plugin “{0}” is calling GetAlcoholMarkingPluginNomenclature operation", plugin.Name);
        var _res = GetAlcoholMarkingPluginNomenclature();
        Log.Trace($"End method GetAlcoholMarkingPluginNomenclature with {_res}");
        return _res;
      }
    }
    void IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed(IReadOnlyList<(Guid productId, int? pour, string ean, string alcCode, decimal volume)> productDatas, string fsRarId, DateTime date, Api.Data.Security.IUser user, string cashRegisterNumber, string shift, string chequeNumber) {
      Log.Trace($@"Start method AddEventToProcessProductDatasIntoClosed with argument(s) productDatas within {productDatas.Count()} items fsRarId={fsRarId} date={date} user={user} cashRegisterNumber={cashRegisterNumber} shift={shift} chequeNumber={chequeNumber} ");
      // Every reference argument except the tuple contents is required, and these checks run in
      // parameter order before the extension-point guard. The first null found decides which
      // parameter name the exception carries. The date argument is a value type and is never
      // checked.
      if (productDatas == null)
        throw new ArgumentNullException(@"productDatas");
      if (fsRarId == null)
        throw new ArgumentNullException(@"fsRarId");
      if (user == null)
        throw new ArgumentNullException(@"user");
      if (cashRegisterNumber == null)
        throw new ArgumentNullException(@"cashRegisterNumber");
      if (shift == null)
        throw new ArgumentNullException(@"shift");
      if (chequeNumber == null)
        throw new ArgumentNullException(@"chequeNumber");
      if (extensionPoint != ExtensionPoints.ApiOperationService)
        throw new InvalidOperationException("Method “AddEventToProcessProductDatasIntoClosed” cannot be called using operation service of notification event handler, use default operation service.");
      // Only the user is mapped to its source object. Strings and tuples are forwarded as given.
      var userChecked = GetUserSource(user);
      using (PreventDisposing()) {
        Log.DebugFormat(@"Plugin “{0}” is calling AddEventToProcessProductDatasIntoClosed operation", plugin.Name);
        AddEventToProcessProductDatasIntoClosed(productDatas, fsRarId, date, userChecked, cashRegisterNumber, shift, chequeNumber);
        Log.Trace("End method AddEventToProcessProductDatasIntoClosed");
      }
    }
    /// <summary>
    /// With currentGroupMode true or false, the flag is only passed through, and every table
    /// returned is projected.
    /// </summary>
    IReadOnlyList<Api.Data.Organization.Sections.ITable> IOperationServiceInternal.GetTables(bool currentGroupMode) {
      Log.Trace($@"Start method GetTables with argument(s) currentGroupMode={currentGroupMode} ");
      using (PreventDisposing()) {
        var projector = new Data.Projector();
        // ToList forces the lazy Select to run here, so every table is projected while the
        // PreventDisposing scope is still open. A lazy sequence returned instead would be
        // projected after the scope closed. The list also gives the Count used in the end trace.
        var _res = GetTables(currentGroupMode).Select(e => projector.CreateFrom(e)).ToList();
        Log.Trace($"End method GetTables with {_res.Count} items");
        return _res;
      }
    }
    /// <summary>
    /// Returns nothing to the plugin; the forwarded call is made only for its effects, after the
    /// same default-service guard.
    /// </summary>
    void IOperationServiceInternal.ExistsEgaisMarkInfo(IReadOnlyCollection<string> exciseStamps, string fsRarId) {
      Log.Trace($@"Start method ExistsEgaisMarkInfo with argument(s) exciseStamps={exciseStamps} fsRarId={fsRarId} ");
      if (extensionPoint != ExtensionPoints.ApiOperationService)
        throw new InvalidOperationException("Method “ExistsEgaisMarkInfo” cannot be called using operation service of notification event handler, use default operation service.");
      using (PreventDisposing()) {
        Log.DebugFormat(@"Plugin “{0}” is calling ExistsEgaisMarkInfo operation", plugin.Name);
        ExistsEgaisMarkInfo(exciseStamps, fsRarId);
        Log.Trace("End method ExistsEgaisMarkInfo");
      }
    }
    /// <summary>
    /// The two connection queries share one pattern. Each is refused from a notification handler's
    /// service and otherwise returns the forwarded boolean as is.
    /// </summary>
    bool IOperationServiceInternal.IsMainCashConnected() {
      Log.Trace($@"Start method IsMainCashConnected");
      if (extensionPoint != ExtensionPoints.ApiOperationService)
        throw new InvalidOperationException("Method “IsMainCashConnected” cannot be called using operation service of notification event handler, use default operation service.");
      using (PreventDisposing()) {
        Log.DebugFormat(@"Plugin “{0}” is calling IsMainCashConnected operation", plugin.Name);
        var _res = IsMainCashConnected();
        Log.Trace($"End method IsMainCashConnected with {_res}");
        return _res;
      }
    }
    bool IOperationServiceInternal.IsMainCashPresent() {
      Log.Trace($@"Start method IsMainCashPresent");
      if (extensionPoint != ExtensionPoints.ApiOperationService)
        throw new InvalidOperationException("Method “IsMainCashPresent” cannot be called using operation service of notification event handler, use default operation service.");
      using (PreventDisposing()) {
        Log.DebugFormat(@"Plugin “{0}” is calling IsMainCashPresent operation", plugin.Name);
        var _res = IsMainCashPresent();
        Log.Trace($"End method IsMainCashPresent with {_res}");
        return _res;
      }
    }

    #endregion

    /// <summary>
    /// Runs once, before the first use of the class, so Log is set before any wrapper above writes
    /// a trace.
    /// </summary>
    static OperationServiceInternal() {
      Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
    }

    /// <summary>
    /// Stands in for a lock holder that has already acquired its lock. It shares the locked-objects
    /// token but never releases anything, so code that disposes this wrapper leaves the underlying
    /// lock held.
    /// </summary>
    private sealed class UnreleasableLockHolder : LockInfo.ILockHolder, IDisposable {
      public UnreleasableLockHolder(LockInfo.ILockHolder underlyingLockHolder) {
        if (underlyingLockHolder == null)
          throw new ArgumentNullException(nameof(underlyingLockHolder));
        // Only successful holders can be wrapped, which is why IsSuccessLock can return true
        // unconditionally.
        if (!underlyingLockHolder.IsSuccessLock)
          throw new ArgumentException("Cannot create unreleasable wrapper for unsuccessful lock holder.");
        // The token is read once here and the reference is kept. A later change to the underlying
        // holder's property is not reflected.
        LockedObjects = underlyingLockHolder.LockedObjects;
      }

      public bool IsSuccessLock => true;

      public LockInfo.ILockedObjectsToken LockedObjects { get; }

      /// <summary>
      /// Intentionally empty. Releasing the lock stays with whoever owns the underlying holder.
      /// </summary>
      public void Dispose() {
      }
    }
  }
}
