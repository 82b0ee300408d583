extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.OperationContexts;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Api.V9.Data;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
  internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
  {
#if REPEAT_OF_OperationServiceInternal_GetPaymentTypesToStornoPastOrderItems // a repeat: OperationServiceInternal.GetPaymentTypesToStornoPastOrderItems is built in OperationServiceInternal.PastOrdersAndExternalOperations.cs
    /// <summary>
    /// Lists payment types usable to storno items of past orders, projected into API views. Holds
    /// no checks on extension point or credentials, so any handler's operation service may call it.
    /// </summary>
    IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems()
    {
      Log.Trace("Start method GetPaymentTypesToStornoPastOrderItems");
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToStornoPastOrderItems operation", plugin.Name);
        // One projector per call; every element of the result goes through it.
        var projector = new Projector();
        // ToList runs the projection inside the PreventDisposing scope, so no lazy query reaches
        // the plugin after the scope ends.
        var result    = GetPaymentTypesToStornoPastOrderItems().Select(e => projector.CreateFrom(e)).ToList();
        Log.Trace("End method GetPaymentTypesToStornoPastOrderItems with " + result.Count + " items");
        return result;
      }
    }
#endif

#if REPEAT_OF_OperationServiceInternal_GetTaxationSystemsToStornoPastOrderItems // a repeat: OperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems is built in OperationServiceInternal.TaxationAllergensAndServerUrl.cs
    /// <summary>
    /// Returns the list as produced, without projection, unlike the payment-type variant.
    /// </summary>
    IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem> IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems()
    {
      Log.Trace("Start method GetTaxationSystemsToStornoPastOrderItems");
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetTaxationSystemsToStornoPastOrderItems operation", plugin.Name);
        IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem> result = GetTaxationSystemsToStornoPastOrderItems();
        Log.Trace("End method GetTaxationSystemsToStornoPastOrderItems with " + result);
        return result;
      }
    }
#endif

    /// <summary>
    /// Starts a timed service on an order item on behalf of the user behind the credentials.
    /// </summary>
    void IOperationServiceInternal.StartService(IOrder order, IOrderServiceItem service, ICredentials credentials)
    {
      Log.Trace($"Start method StartService with argument(s) order={order} service={service} ");
      // Credentials are checked first, so a call missing several arguments reports credentials.
      if (credentials == null) throw new ArgumentNullException("credentials");
      if (order == null) throw new ArgumentNullException("order");
      if (service == null) throw new ArgumentNullException("service");

      // ExtensionPoints is tested with HasFlag, so it is a flag set. None means the default
      // operation service. Any handler whose flags include OrderEditor is also allowed, even if
      // other flags are set. Every other handler is rejected before any lookup happens.
      if (extensionPoint != ExtensionPoints.None && !extensionPoint.HasFlag(ExtensionPoints.OrderEditor))
      {
        throw new InvalidOperationException($"Method “StartService” cannot be called using operation service of {extensionPoint} event handler.");
      }

      // The API order is mapped to its server-side source outside the PreventDisposing scope. The
      // user is resolved inside it.
      var orderSource = GetOrderSource(order);
      using (PreventDisposing())
      {
        // Resolved after the extension-point check, so a rejected call never touches credentials.
        var user = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling StartService operation", plugin.Name);
        StartService(user, orderSource, service);
        Log.Trace("End method StartService");
      }
    }

    /// <summary>
    /// Mirror of StartService, with the same argument order, checks and KitchenStatus rule.
    /// </summary>
    void IOperationServiceInternal.StopService(IOrder order, IOrderServiceItem service, ICredentials credentials)
    {
      Log.Trace($"Start method StopService with argument(s) order={order} service={service} ");
      if (credentials == null) throw new ArgumentNullException("credentials");
      if (order == null) throw new ArgumentNullException("order");
      if (service == null) throw new ArgumentNullException("service");

      if (extensionPoint != ExtensionPoints.None && !extensionPoint.HasFlag(ExtensionPoints.OrderEditor))
      {
        throw new InvalidOperationException($"Method “StopService” cannot be called using operation service of {extensionPoint} event handler.");
      }

      var orderSource = GetOrderSource(order);
      using (PreventDisposing())
      {
        var user = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling StopService operation", plugin.Name);
        StopService(user, orderSource, service);
        Log.Trace("End method StopService");
      }
    }

#if REPEAT_OF_OperationServiceInternal_GetOrganizationFingerprint // a repeat: OperationServiceInternal.GetOrganizationFingerprint is built in OperationServiceInternal.TaxationAllergensAndServerUrl.cs
    byte[] IOperationServiceInternal.GetOrganizationFingerprint()
    {
      Log.Trace("Start method GetOrganizationFingerprint");
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name);
        var result = GetOrganizationFingerprint();
        Log.Trace("End method GetOrganizationFingerprint with " + result);
        return result;
      }
    }
#endif

    /// <summary>
    /// Kitchen status changes have no extension-point restriction, unlike StartService and
    /// StopService. Any handler may call them.
    /// </summary>
    void IOperationServiceInternal.SetKitchenOrderProcessingStatus(IKitchenOrder order, KitchenOrderProcessingStatus? newStatus)
    {
      Log.Trace($"Start method SetKitchenOrderProcessingStatus with argument(s) order={order} newStatus={newStatus} ");
      if (order == null) throw new ArgumentNullException("order");

      var orderSource = GetKitchenOrderSource(order);
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
        SetKitchenOrderProcessingStatus(orderSource, newStatus);
        Log.Trace("End method SetKitchenOrderProcessingStatus");
      }
    }

    /// <summary>
    /// Overload by id. It does no source lookup before the scope, so resolving the id is left
    /// entirely to the inner call.
    /// </summary>
    void IOperationServiceInternal.SetKitchenOrderProcessingStatus(Guid kitchenOrderId, KitchenOrderProcessingStatus? newStatus)
    {
      Log.Trace($"Start method SetKitchenOrderProcessingStatus with argument(s) kitchenOrderId={kitchenOrderId} newStatus={newStatus} ");
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
        SetKitchenOrderProcessingStatus(kitchenOrderId, newStatus);
        Log.Trace("End method SetKitchenOrderProcessingStatus");
      }
    }

    /// <summary>
    /// Returns the inner call's result as is. Both lists are required, though either may be empty.
    /// </summary>
    bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
    {
      Log.Trace(
        $"Start method ChangeKitchenOrderItemsProcessingStatus with argument(s) order={order} cookingItems within {cookingItems.Count()} items separateModifiers within {separateModifiers.Count()} items newStatus={newStatus} ");
      if (order == null) throw new ArgumentNullException("order");
      if (cookingItems == null) throw new ArgumentNullException("cookingItems");
      if (separateModifiers == null) throw new ArgumentNullException("separateModifiers");

      var orderSource = GetKitchenOrderSource(order);
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
        var result = ChangeKitchenOrderItemsProcessingStatus(orderSource, cookingItems, separateModifiers, newStatus);
        Log.Trace("End method ChangeKitchenOrderItemsProcessingStatus with " + result);
        return result;
      }
    }

    /// <summary>
    /// Id-based twin of the overload above, without the order null check.
    /// </summary>
    bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(Guid kitchenOrderId, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
    {
      Log.Trace(
        $"Start method ChangeKitchenOrderItemsProcessingStatus with argument(s) kitchenOrderId={kitchenOrderId} cookingItems within {cookingItems.Count()} items separateModifiers within {separateModifiers.Count()} items newStatus={newStatus} ");
      if (cookingItems == null) throw new ArgumentNullException("cookingItems");
      if (separateModifiers == null) throw new ArgumentNullException("separateModifiers");

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
        var result = ChangeKitchenOrderItemsProcessingStatus(kitchenOrderId, cookingItems, separateModifiers, newStatus);
        Log.Trace("End method ChangeKitchenOrderItemsProcessingStatus with " + result);
        return result;
      }
    }

    /// <summary>
    /// Statuses are read per restaurant section, so the section is required and is mapped to its
    /// source first.
    /// </summary>
    IReadOnlyList<KitchenStatusInfo> IOperationServiceInternal.GetAvailableKitchenStatuses(IRestaurantSection restaurantSection)
    {
      Log.Trace($"Start method GetAvailableKitchenStatuses with argument(s) restaurantSection={restaurantSection} ");
      if (restaurantSection == null) throw new ArgumentNullException("restaurantSection");

      var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetAvailableKitchenStatuses operation", plugin.Name);
        var result = GetAvailableKitchenStatuses(restaurantSectionSource);
        Log.Trace("End method GetAvailableKitchenStatuses with " + result);
        return result;
      }
    }

    /// <summary>
    /// Role and user are optional. A null in either is passed on as null rather than looked up, so
    /// only non-null values must map to known sources. Credentials are always required and identify
    /// the caller, separately from the user the session is opened for.
    /// </summary>
    bool IOperationServiceInternal.OpenPersonalSession(ICredentials credentials, IRole role, IUser user)
    {
      Log.Trace($"Start method OpenPersonalSession with argument(s) role={role} user={user} ");
      if (credentials == null) throw new ArgumentNullException("credentials");

      var roleSource = (role == null)
                          ? null
                          : GetRoleSource(role);
      var userSource = (user == null)
                          ? null
                          : GetUserSource(user);
      using (PreventDisposing())
      {
        var caller = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name);
        var result = OpenPersonalSession(caller, roleSource, userSource);
        Log.Trace("End method OpenPersonalSession with " + result);
        return result;
      }
    }

    /// <summary>
    /// As with opening, a null user is passed through and only the caller from credentials is
    /// mandatory.
    /// </summary>
    bool IOperationServiceInternal.ClosePersonalSession(ICredentials credentials, IUser user)
    {
      Log.Trace($"Start method ClosePersonalSession with argument(s) user={user} ");
      if (credentials == null) throw new ArgumentNullException("credentials");

      var userSource = (user == null) ? null : GetUserSource(user);
      using (PreventDisposing())
      {
        var caller = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);
        var result = ClosePersonalSession(caller, userSource);
        Log.Trace("End method ClosePersonalSession with " + result);
        return result;
      }
    }

    /// <summary>
    /// Only active roles are returned, so a user whose roles are all inactive yields an empty list,
    /// not an error.
    /// </summary>
    IReadOnlyList<IRole> IOperationServiceInternal.GetUserRoles(IUser user)
    {
      Log.Trace($"Start method GetUserRoles with argument(s) user={user} ");
      if (user == null) throw new ArgumentNullException("user");

      var userSource = GetUserSource(user);
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetUserRoles operation", plugin.Name);
        var projector = new Projector();
        // The lookup is done on the server-side user source, not on the API object the plugin
        // passed.
        var result    = userSource.GetActiveRoles().Select(e => projector.CreateFrom(e)).ToList();
        Log.Trace("End method GetUserRoles with " + result.Count + " items");
        return result;
      }
    }

    /// <summary>
    /// No credentials or extension-point check applies to allergen reads, and no plugin-call debug
    /// line is written.
    /// </summary>
    IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem)
    {
      Log.Trace($"Start method GetAllergenGroupsByOrderRootItem with argument(s) orderRootItem={orderRootItem} ");
      if (orderRootItem == null) throw new ArgumentNullException("orderRootItem");

      using (PreventDisposing())
      {
        var projector = new Projector();
        var result = GetAllergenGroupsByOrderRootItem(orderRootItem)
          .Select(e => projector.CreateFrom(e))
          .ToList();
        Log.Trace("End method GetAllergenGroupsByOrderRootItem with " + result.Count + " items");
        return result;
      }
    }

#if REPEAT_OF_OperationServiceInternal_GetAllergenGroupsByProductIds // a repeat: OperationServiceInternal.GetAllergenGroupsByProductIds is built in OperationServiceInternal.TaxationAllergensAndServerUrl.cs
    /// <summary>
    /// An empty id array is accepted and gives whatever the inner lookup returns for no ids.
    /// </summary>
    IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByProductIds(Guid[] productIds)
    {
      Log.Trace($"Start method GetAllergenGroupsByProductIds with argument(s) productIds within {productIds.Count()} items ");
      if (productIds == null) throw new ArgumentNullException("productIds");

      using (PreventDisposing())
      {
        var projector = new Projector();
        var result = GetAllergenGroupsByProductIds(productIds)
          .Select(e => projector.CreateFrom(e))
          .ToList();
        Log.Trace("End method GetAllergenGroupsByProductIds with " + result.Count + " items");
        return result;
      }
    }
#endif

#if REPEAT_OF_OperationServiceInternal_TryEditCurrentOrder // a repeat: OperationServiceInternal.TryEditCurrentOrder is built in OperationServiceInternalV9.cs
    /// <summary>
    /// UI editing is allowed only from the default operation service. Any extension point, even one
    /// with a single flag, is rejected. The callback receives the order with an operation service
    /// and view manager to act through.
    /// </summary>
    void IOperationServiceInternal.TryEditCurrentOrder(RemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager)> callback)
    {
      Log.Trace($"Start method TryEditCurrentOrder with argument(s) callback={callback} ");
      if (callback == null) throw new ArgumentNullException("callback");
      // Checked before the scope is entered, so a rejected call does no work.
      if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “TryEditCurrentOrder” cannot be called using operation service of notification event handler, use default operation service.");

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentOrder operation", plugin.Name);
        TryEditCurrentOrder(callback);
        Log.Trace("End method TryEditCurrentOrder");
      }
    }
#endif

#if REPEAT_OF_OperationServiceInternal_TryEditCurrentPaymentScreen // a repeat: OperationServiceInternal.TryEditCurrentPaymentScreen is built in OperationServiceInternalV9.cs
    /// <summary>
    /// The callback returns pairs of payment id and sum. They are handed back to the inner call to
    /// apply to the payment screen.
    /// </summary>
    void IOperationServiceInternal.TryEditCurrentPaymentScreen(RemotableFunc<(IOrder order, IPaymentScreenUpdatedContext currentPaymentScreen, IOperationService operationService, IViewManager viewManager), IReadOnlyCollection<(Guid payment, decimal sum)>> callback)
    {
      Log.Trace($"Start method TryEditCurrentPaymentScreen with argument(s) callback={callback} ");
      if (callback == null) throw new ArgumentNullException("callback");
      if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “TryEditCurrentPaymentScreen” cannot be called using operation service of notification event handler, use default operation service.");

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentPaymentScreen operation", plugin.Name);
        TryEditCurrentPaymentScreen(callback);
        Log.Trace("End method TryEditCurrentPaymentScreen");
      }
    }
#endif

#if REPEAT_OF_OperationServiceInternal_TryExecuteUiOperation // a repeat: OperationServiceInternal.TryExecuteUiOperation is built in OperationServiceInternal.TryExecuteUiOperation.cs
    /// <summary>
    /// Gives the callback a view manager only. The rule is the same: the default operation service
    /// only.
    /// </summary>
    void IOperationServiceInternal.TryExecuteUiOperation(RemotableAction<IViewManager> callback)
    {
      Log.Trace($"Start method TryExecuteUiOperation with argument(s) callback={callback} ");
      if (callback == null) throw new ArgumentNullException("callback");
      if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “TryExecuteUiOperation” cannot be called using operation service of notification event handler, use default operation service.");

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling TryExecuteUiOperation operation", plugin.Name);
        TryExecuteUiOperation(callback);
        Log.Trace("End method TryExecuteUiOperation");
      }
    }
#endif

#if REPEAT_OF_OperationServiceInternal_GetServerUrl // a repeat: OperationServiceInternal.GetServerUrl is built in OperationServiceInternal.TaxationAllergensAndServerUrl.cs
    /// <summary>
    /// Reads the address straight from the cash server configuration and returns it as text.
    /// </summary>
    string IOperationServiceInternal.GetServerUrl()
    {
      Log.Trace("Start method GetServerUrl");
      // Even this read-only call is limited to the default operation service.
      if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “GetServerUrl” cannot be called using operation service of notification event handler, use default operation service.");

      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetServerUrl operation", plugin.Name);
        var result = Services.Config.CashServerConfig.ServerUrl.ToString();
        Log.Trace("End method GetServerUrl with " + result);
        return result;
      }
    }
#endif

    /// <summary>
    /// Phone and message must not be null, but an empty string passes. The order number is
    /// forwarded without range checks.
    /// </summary>
    SmsSendingResultDto IOperationServiceInternal.SendDeliverySms(string phone, string message, Int32 orderNumber, IDeliveryOrder deliveryOrder)
    {
      Log.Trace($"Start method SendDeliverySms with argument(s) phone={phone} message={message} orderNumber={orderNumber} deliveryOrder={deliveryOrder} ");
      if (phone == null) throw new ArgumentNullException("phone");
      if (message == null) throw new ArgumentNullException("message");

      if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “SendDeliverySms” cannot be called using operation service of notification event handler, use default operation service.");

      // Mapped before the scope, like the other order sources.
      var orderSource = GetDeliveryOrderSource(deliveryOrder);
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling SendDeliverySms operation", plugin.Name);
        var result = SendDeliverySms(phone, message, orderNumber, orderSource);
        Log.Trace("End method SendDeliverySms with " + result);
        return result;
      }
    }

#if REPEAT_OF_OperationServiceInternal_CreateKitchenOrder // a repeat: OperationServiceInternal.CreateKitchenOrder is built in OperationServiceInternal.PermissionsAndButtons.cs
    /// <summary>
    /// Returns the id produced by the inner creation call. The user from credentials is resolved
    /// inside the scope before creation.
    /// </summary>
    Guid IOperationServiceInternal.CreateKitchenOrder(KitchenOrderDto kitchenOrder, ICredentials credentials)
    {
      Log.Trace($"Start method CreateKitchenOrder with argument(s) kitchenOrder={kitchenOrder} ");
      if (credentials == null) throw new ArgumentNullException("credentials");
      if (kitchenOrder == null) throw new ArgumentNullException("kitchenOrder");

      // Creation and deletion of kitchen orders are limited to the default operation service,
      // unlike status changes.
      if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “CreateKitchenOrder” cannot be called using operation service of notification event handler, use default operation service.");
      
      using (PreventDisposing())
      {
        var user = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling CreateKitchenOrder operation", plugin.Name);
        var result = CreateKitchenOrder(user, kitchenOrder);
        Log.Trace("End method CreateKitchenOrder with " + result);
        return result;
      }
    }
#endif
    
#if REPEAT_OF_OperationServiceInternal_DeleteKitchenOrderItems // a repeat: OperationServiceInternal.DeleteKitchenOrderItems is built in OperationServiceInternal.PermissionsAndButtons.cs
    /// <summary>
    /// Works on the whole kitchen order as resolved to its source. No item subset is taken.
    /// </summary>
    void IOperationServiceInternal.DeleteKitchenOrderItems(IKitchenOrder kitchenOrder)
    {
      Log.Trace($"Start method DeleteKitchenOrderItems with argument(s) kitchenOrder={kitchenOrder} ");
      if (kitchenOrder == null) throw new ArgumentNullException("kitchenOrder");

      if (extensionPoint != ExtensionPoints.None)
      {
        throw new InvalidOperationException("Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.");
      }
      var orderSource = GetKitchenOrderSource(kitchenOrder);
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItems operation", plugin.Name);
        DeleteKitchenOrderItems(orderSource);
        Log.Trace("End method DeleteKitchenOrderItems");
      }
    }
#endif
  }
}
