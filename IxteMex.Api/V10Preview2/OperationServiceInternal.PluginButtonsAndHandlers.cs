/*
 * Private helpers for the plugin operation service. They check user permissions, add plugin
 * buttons to host screens, and register plugin handlers for rounding, document formatting,
 * e-invoice items and identifier codes. They also find products by barcode and change the courier
 * or status of delivery rides. Each registration wraps the plugin callback in an adapter that
 * converts host data to API objects through a Projector or conversion extensions. The adapter then
 * calls the plugin and hands the result, or a navigation target, back to the host. Every
 * registration returns the host's IDisposable, so the caller undoes it by disposing.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Xml.Linq;
using AdvancedRpcLib;
using AdvancedRpcLib.Extra;
using Microsoft.Extensions.Logging;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using IxteMex.Api.Common.Devices;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Delivery;
using IxteMex.Api.Data.Deliveries;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Documents;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Data.Print;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10::IxteMex.Api.UI;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Device;
using IxteMex.Api.V10Preview2.Editors;
using IxteMex.Api.V10Preview2.Extensions;
using IxteMex.Api.V8;
using IxteMex.Api.V9;
using IxteMex.Localization;
using IDocument = IxteMexApiV10::IxteMex.Api.Data.Documents.IDocument;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

  internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
  {
    /// <summary>
    /// Returns whether the user is allowed the given permissions for the role under the check mode,
    /// after turning each code into a known Permission.
    /// </summary>
    private bool CheckPermissions(
      IUser user,
      string[] permissionCodes,
      PermissionsCheckMode checkMode,
      IRole role)
    {
      if (user == null)
        throw new ArgumentNullException(nameof (user));
      if (permissionCodes == null)
        throw new ArgumentNullException(nameof (permissionCodes));
      // An empty array is rejected here rather than passed on to Allowed.
      if (permissionCodes.Length == 0)
        throw new InvalidOperationException("Permission codes array is empty");
      // Duplicates are removed first so that the length comparison below counts each code once:
      // ["A","A","X"] becomes ["A","X"].
      permissionCodes = permissionCodes.Distinct<string>().ToArray<string>();
      // Keeps only the known permissions whose Code appears among the requested codes.
      Permission[] source = Permission.VALUES.Where<Permission>(p => permissionCodes.Contains<string>(p.Code)).ToArray<Permission>();
      // A shortfall means some codes are unknown: with ["A","X"] and only A known, one match is
      // found against two codes, and the message reads "Permissions not found: X".
      if (source.Length < permissionCodes.Length)
        throw new ArgumentException(string.Format("Permissions not found: {0}", permissionCodes.Except<string>(source.Select<Permission, string>(p => p.Code)).Join(", ")), nameof (permissionCodes));
      // The API check mode is converted to the host's type before the host makes the decision.
      return user.Allowed(role, checkMode.ToBrarovoType(), source);
    }

    /// <summary>
    /// Adds a legacy button to the plugins menu under the plugin's name, and gives the callback a
    /// view manager and a printer that last only for one click.
    /// </summary>
    private IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager, IReceiptPrinter)> callback)
    {
      // The host calls this lambda on each click, and whatever it returns is the screen to
      // navigate to, or null.
      return ServiceProviderFactory.Integrations.PluginsMenuButtons.AddLegacy(this.plugin.Name, caption, (_, changeMessage) =>
      {
          // The printer is constructed with a null argument and is disposed once the callback
          // ends.
          using (PluginPrinter pluginPrinter = new PluginPrinter(null))
          {
              using (PluginViewManager pluginViewManager = new PluginViewManager(changeMessage, true))
              {
                  // The callback runs while both objects are alive, so any navigation it asks for
                  // is recorded on the view manager before it is disposed.
                  callback((pluginViewManager, pluginPrinter));
                  if (pluginViewManager.ScreenToNavigateAfterOperation != null)
                      Log.Debug("Trying to navigate to " + pluginViewManager.ScreenToNavigateAfterOperation.ToLogString());
                  // The target is read inside the using block, before the view manager is
                  // disposed.
                  return pluginViewManager.ScreenToNavigateAfterOperation;
              }
          }
      });
    }

    /// <summary>
    /// Adds a button to the closed-order screen, which gives the callback the order and cash
    /// register as projected API objects.
    /// </summary>
    private IDisposable AddButtonToClosedOrderScreen(
      string caption,
      Action<(IViewManager, IOrder, ICashRegisterInfo)> callback,
      string iconGeometry)
    {
      // The explicit Func cast pins the host's input tuple to an order entity and a cash register.
      return ServiceProviderFactory.Integrations.ClosedOrderScreenButtons.AddLegacy(this.plugin.Name, caption, (Func<(IBaseOrderEntity, ICashRegister), Action<string>, IScreenToNavigate>) ((x, changeMessage) =>
      {
        // One projector converts both the order and the cash register for this click.
        V10Preview2.Data.Projector projector = new V10Preview2.Data.Projector();
        using (PluginViewManager pluginViewManager = new PluginViewManager(changeMessage, true))
        {
          // A view manager built with true is passed, as with the plugins-menu button.
          callback((pluginViewManager, projector.CreateFrom(x.Item1), projector.CreateFrom(x.Item2)));
          if (pluginViewManager.ScreenToNavigateAfterOperation != null)
            Log.Debug("Trying to navigate to " + pluginViewManager.ScreenToNavigateAfterOperation.ToLogString());
          return pluginViewManager.ScreenToNavigateAfterOperation;
        }
      }), iconGeometry);
    }

    /// <summary>
    /// Adds a button to the past-order screen, which converts the host's past order and
    /// organization details into their V10 API types.
    /// </summary>
    private IDisposable AddButtonToPastOrderScreen(
      string caption,
      Action<(IViewManager, IxteMexApiV10::IxteMex.Api.Data.Orders.PastOrder, IxteMexApiV10::IxteMex.Api.Data.Payments.OrganizationDetailsInfo)> callback,
      string iconGeometry)
    {
      // The explicit cast chooses the host's PastOrder and OrganizationDetailsInfo types, which
      // share their names with the API types in the callback.
      return ServiceProviderFactory.Integrations.PastOrderScreenButtons.AddLegacy(this.plugin.Name, caption, (Func<(Brarovo.Data.PastOrder, Brarovo.CashServer.Services.Data.OrganizationDetailsInfo), Action<string>, IScreenToNavigate>) ((x, changeMessage) =>
      {
        using (PluginViewManager pluginViewManager = new PluginViewManager(changeMessage, true))
        {
          // The past order is converted with ToApiPastOrder and the organization details with
          // ConvertToApi, both before the callback runs.
          callback((pluginViewManager, x.Item1.ToApiPastOrder(), x.Item2.ConvertToApi()));
          if (pluginViewManager.ScreenToNavigateAfterOperation != null)
            Log.Debug("Trying to navigate to " + pluginViewManager.ScreenToNavigateAfterOperation.ToLogString());
          return pluginViewManager.ScreenToNavigateAfterOperation;
        }
      }), iconGeometry);
    }

    /// <summary>
    /// Adds a button to the products-return screen that passes the payment type id unchanged,
    /// together with the projected cash register.
    /// </summary>
    private IDisposable AddButtonToProductsReturnScreen(
      string caption,
      Action<(IViewManager, Guid, ICashRegisterInfo)> callback)
    {
      // The host's tuple is named, so the fields are read as paymentTypeId and cashRegister
      // instead of Item1 and Item2.
      return ServiceProviderFactory.Integrations.ProductsReturnScreenButtons.AddLegacy(this.plugin.Name, caption, (Func<(Guid paymentTypeId, ICashRegister cashRegister), Action<string>, IScreenToNavigate>) ((x, changeMessage) =>
      {
        using (PluginViewManager pluginViewManager = new PluginViewManager(changeMessage, true))
        {
          callback((pluginViewManager, x.paymentTypeId, new V10Preview2.Data.Projector().CreateFrom(x.cashRegister)));
          if (pluginViewManager.ScreenToNavigateAfterOperation != null)
            Log.Debug("Trying to navigate to " + pluginViewManager.ScreenToNavigateAfterOperation.ToLogString());
          return pluginViewManager.ScreenToNavigateAfterOperation;
        }
      }));
    }

    /// <summary>
    /// Gives the plugin callback the projected order and an operation service working under the
    /// order's lock token; the returned screen, if any, is where the UI navigates next.
    /// </summary>
    private IDisposable AddButtonToOrderEditScreen(
      string caption,
      Action<(IOrder, IOperationService, IViewManager)> callback,
      string iconGeometry)
    {
      // The host supplies the order together with a lock token, and both are used only while the
      // click is being handled.
      return ServiceProviderFactory.Integrations.OrderEditScreenButtons.AddLegacy(this.plugin.Name, caption, (Func<(IBaseOrderEntity, ILockedObjectsToken), Action<string>, IScreenToNavigate>) ((x, changeMessage) =>
      {
        // A new internal service is built for each click around the host's lock token, so
        // operations run through this facade act under that token and not under this instance's
        // state.
        using (OperationService operationServiceFacade = new OperationService(new OperationServiceInternal(this.plugin, this.extensionPoint, x.Item2)))
        {
          // The view manager is created with false, unlike the menu, closed-order, past-order and
          // return buttons. It is disposed before the service facade that encloses it.
          using (PluginViewManager pluginViewManager = new PluginViewManager(changeMessage, false))
          {
            // The order is projected as V10's button does (the preview's per-plugin order and
            // cancellation tokens stand in no folder).
            callback((new V10Preview2.Data.Projector().CreateFrom(x.Item1), operationServiceFacade, pluginViewManager));
            if (pluginViewManager.ScreenToNavigateAfterOperation != null)
              Log.Debug("Trying to navigate to " + pluginViewManager.ScreenToNavigateAfterOperation.ToLogString());
            return pluginViewManager.ScreenToNavigateAfterOperation;
          }
        }
      }), iconGeometry);
    }

    /// <summary>
    /// Adds a button to the documents screen. The callback gets the projected document but cannot
    /// choose a screen to navigate to.
    /// </summary>
    private IDisposable AddButtonToDocumentsScreen(
      string caption,
      Action<(IDocument, IViewManager)> callback,
      string iconGeometry)
    {
      return ServiceProviderFactory.Integrations.DocumentsScreenButtons.AddLegacy(this.plugin.Name, caption, (x, changeMessage) =>
      {
          using (PluginViewManager pluginViewManager = new PluginViewManager(changeMessage, false))
          {
              callback((new V10Preview2.Data.Projector().CreateFrom(x), pluginViewManager));
              // Unit is returned in place of a navigation target, so any navigation the callback
              // records on the view manager is not passed back to the host.
              return Unit.Default;
          }
      }, iconGeometry);
    }

    /// <summary>
    /// Adds a payment-screen button with an initial checked and enabled state. The id returned with
    /// the registration is the one to pass to UpdatePaymentScreenButtonState.
    /// </summary>
    private (Guid buttonId, IDisposable resource) AddButtonToPaymentScreen(
      string caption,
      bool isChecked,
      bool isEnabled,
      Action<(IOrder, IOperationService, IViewManager, (Guid, string, bool, string))> callback,
      string iconGeometry)
    {
      // Add, not AddLegacy, is used here. The host also passes the button's current state tuple,
      // which reaches the callback without change as its fourth element.
      return ServiceProviderFactory.Integrations.PaymentScreenButtons.Add(this.plugin.Name, caption, isChecked, isEnabled, (Func<(IBaseOrderEntity, ILockedObjectsToken), (Guid, string, bool, string), Action<string>, Unit>) ((x, state, changeMessage) =>
      {
        // The order is projected as V10's button does (the preview's per-plugin order and
        // cancellation tokens stand in no folder).
        using (OperationService operationServiceFacade = new OperationService(new OperationServiceInternal(this.plugin, this.extensionPoint, x.Item2)))
        {
          // The view manager is disposed right after the callback, and the operation service is
          // disposed after it when the outer block ends.
          using (PluginViewManager pluginViewManager = new PluginViewManager(changeMessage, false))
            callback((new V10Preview2.Data.Projector().CreateFrom(x.Item1), operationServiceFacade, pluginViewManager, state));
        }
        // The host expects Unit, so nothing the callback records for navigation is returned.
        return Unit.Default;
      }), iconGeometry);
    }

    /// <summary>
    /// Adds a button to the Windows service menu. Both host arguments are ignored, and the callback
    /// gets only a WindowsServiceViewManager.
    /// </summary>
    private IDisposable AddButtonToWindowsServiceMenu(string caption, Action<IViewManager> callback)
    {
      return ServiceProviderFactory.Integrations.PluginsWindowsServiceMenuButtons.AddLegacy(this.plugin.Name, caption, (_, __) =>
      {
          // The service view manager is disposed as soon as the callback returns.
          using (WindowsServiceViewManager serviceViewManager = new WindowsServiceViewManager())
              callback(serviceViewManager);
          return Unit.Default;
      });
    }

    /// <summary>
    /// Adds a stateful deliveries-screen button. The host input is Unit, so the callback gets no
    /// order, only the view manager and the button state tuple.
    /// </summary>
    private (Guid buttonId, IDisposable resource) AddButtonToDeliveriesScreen(
      string caption,
      bool isChecked,
      bool isEnabled,
      Action<(IViewManager, (Guid, string, bool, string))> callback,
      string iconGeometry)
    {
      // The first lambda argument is Unit and is not used. Only the state and changeMessage reach
      // the plugin.
      return ServiceProviderFactory.Integrations.DeliveriesScreenButtons.Add(this.plugin.Name, caption, isChecked, isEnabled, (Func<Unit, (Guid, string, bool, string), Action<string>, Unit>) ((x, state, changeMessage) =>
      {
        using (PluginViewManager pluginViewManager = new PluginViewManager(changeMessage, false))
        {
          callback((pluginViewManager, state));
          return Unit.Default;
        }
      }), iconGeometry);
    }

    /// <summary>
    /// Changes a deliveries-screen button found by the id that AddButtonToDeliveriesScreen
    /// returned. Each argument left out reaches ApplyButtonState as null.
    /// </summary>
    private static void UpdateDeliveriesScreenButtonState(
      Guid buttonId,
      string caption = null,
      bool? isChecked = null,
      bool? isEnabled = null,
      string iconGeometry = null)
    {
      ServiceProviderFactory.Integrations.DeliveriesScreenButtons.ApplyButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
    }

    /// <summary>
    /// Follows the same disposal order as the payment screen button, but for delivery orders.
    /// </summary>
    private (Guid buttonId, IDisposable resource) AddButtonToDeliveryOrderEditScreen(
      string caption,
      bool isChecked,
      bool isEnabled,
      Action<(IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder, IOperationService, IViewManager, (Guid, string, bool, string))> callback,
      string iconGeometry)
    {
      // The host supplies a delivery order entity and a lock token, and the entity is projected
      // into the V10 IDeliveryOrder.
      return ServiceProviderFactory.Integrations.DeliveryOrderEditScreenButtons.Add(this.plugin.Name, caption, isChecked, isEnabled, (Func<(IDeliveryOrderEntity, ILockedObjectsToken), (Guid, string, bool, string), Action<string>, Unit>) ((x, state, changeMessage) =>
      {
        // As with the payment button, a new internal service is built around this click's lock
        // token.
        using (OperationService operationServiceFacade = new OperationService(new OperationServiceInternal(this.plugin, this.extensionPoint, x.Item2)))
        {
          using (PluginViewManager pluginViewManager = new PluginViewManager(changeMessage, false))
            callback((new V10Preview2.Data.Projector().CreateFrom(x.Item1), operationServiceFacade, pluginViewManager, state));
        }
        return Unit.Default;
      }), iconGeometry);
    }

    /// <summary>
    /// Changes a delivery-order-edit button found by the id that AddButtonToDeliveryOrderEditScreen
    /// returned. Omitted arguments are passed on as null.
    /// </summary>
    private static void UpdateDeliveryOrderEditScreenButtonState(
      Guid buttonId,
      string caption = null,
      bool? isChecked = null,
      bool? isEnabled = null,
      string iconGeometry = null)
    {
      ServiceProviderFactory.Integrations.DeliveryOrderEditScreenButtons.ApplyButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
    }

    /// <summary>
    /// Changes a payment-screen button found by the id that AddButtonToPaymentScreen returned.
    /// Omitted arguments are passed on as null.
    /// </summary>
    private static void UpdatePaymentScreenButtonState(
      Guid buttonId,
      string caption = null,
      bool? isChecked = null,
      bool? isEnabled = null,
      string iconGeometry = null)
    {
      ServiceProviderFactory.Integrations.PaymentScreenButtons.ApplyButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
    }

    /// <summary>
    /// Registers a status-bar slot at the given rank and width rate, and shows the text in it,
    /// marked as an error if isError is set.
    /// </summary>
    private IDisposable AddStatusBarInfo(string text, bool isError, byte rank, double widthRate)
    {
      // The text is capped at byte.MaxValue characters, so a 300-character text keeps only its
      // first 255.
      if (text.Length > byte.MaxValue)
        text = text.Substring(0, byte.MaxValue);
      // The slot is registered before its status is set, so the first text appears as soon as the
      // slot does.
      IStatusBarItem statusBarItem = Services.StatusBar.RegisterStatusBar(rank, widthRate);
      statusBarItem.ChangeStatus(text, isError);
      // The status-bar item itself is returned as the registration, so disposing it removes the
      // slot.
      return statusBarItem;
    }

    /// <summary>
    /// Registers the plugin's rounding function as the host's custom rounding handler. Only one
    /// such registration can exist at a time.
    /// </summary>
    private IDisposable RegisterCustomRoundingHandler(
      Func<IOrder, Decimal> handler)
    {
      // For each call, the host passes the order, its prices, its taxes and two collections of
      // applied discounts. The lambda answers with a Maybe holding the rounded amount, or Empty.
      IDisposable registration = ServiceProviderFactory.Integrations.TryRegisterCustomRoundingHandler((Func<(IBaseOrder, IOrderPrices, IOrderTaxes, IReadOnlyCollection<IAppliedDiscountItem>, IReadOnlyCollection<IAppliedDiscountItem>), Maybe<Decimal>>) (x =>
      {
        V10Preview2.Data.Projector projector = new V10Preview2.Data.Projector();
        // The order arrives either as a saved entity or as a builder. A builder is first turned
        // into a base order so that the projector always receives an entity.
        IBaseOrderEntity orderEntity = x.Item1 as IBaseOrderEntity ?? ((IBaseOrderBuilder) x.Item1).ToBaseOrder();
        // Projection takes place outside the try block below, so exceptions thrown here are not
        // caught by it.
        IOrder order = projector.CreateFrom(orderEntity, x.Item2, x.Item3, x.Item4, x.Item5);
        try
        {
          // A value returned by the plugin is wrapped in Maybe.Return.
          return Maybe<Decimal>.Return(handler(order));
        }
        catch (Exception ex)
        {
          // An exception from the plugin is logged with the order number and id, and the lambda
          // returns Empty instead of passing the exception to the host.
          Log.Warn(string.Format("Custom rounding handler provided by plugin “{0}” thrown an exception for order #{1} ({2}): {3}", plugin.Name, orderEntity.Number, orderEntity.Id, ex));
          return Maybe<Decimal>.Empty;
        }
      }), this.plugin.Name);
      // A null registration means the host already has a rounding handler, so the call fails
      // instead of returning a handle that removes nothing.
      if (registration == null)
        throw new InvalidOperationException("Custom rounding handler has already been registered.");
      return registration;
    }

    /// <summary>
    /// The incoming markup is handed to the plugin as a Document (V10's implicit conversion).
    /// </summary>
    private IDisposable RegisterBeforeFormatDocumentHandler(
      Func<(Guid, Document), Document> handler)
    {
      // For each formatting request, the host passes a Guid and the markup to the lambda and
      // expects changed markup back.
      return ServiceProviderFactory.DevicesIntegrations.RegisterBeforeFormatDocumentHandler((id, xDocument) =>
      {
          Document document3 = null;
          try
          {
              // If the handler throws, document3 stays null and the exception is only logged.
              document3 = handler((id, xDocument));
          }
          catch (Exception ex)
          {
              Log.Warn(string.Format("BeforeFormatDocument handler provided by plugin “{0}” thrown an exception for required format document with TeminalConfigurationType.{1}: {2}", plugin.Name, id, ex));
          }
          // A null result, or an exception from the handler, yields null (the document stays as it
          // was formatted); otherwise its markup, as V10's.
          return document3?.Markup;
      });
    }

    /// <summary>
    /// Behaves like the before-format handler but is registered for the after-format stage.
    /// Handler exceptions yield null.
    /// </summary>
    private IDisposable RegisterAfterFormatDocumentHandler(
      Func<(Guid, Document), Document> handler)
    {
      // This is registered with the host's after-format hook and mirrors the before-format handler
      // step by step. Only the log message differs.
      return ServiceProviderFactory.DevicesIntegrations.RegisterAfterFormatDocumentHandler((id, xDocument) =>
      {
          Document document3 = null;
          try
          {
              document3 = handler((id, xDocument));
          }
          catch (Exception ex)
          {
              Log.Warn(string.Format("AfterFormatDocument handler provided by plugin “{0}” thrown an exception for required format document with id={1}: {2}", plugin.Name, id, ex));
          }
          // A null result, or a result left null by an exception, yields null markup. Otherwise
          // the markup of the returned document is handed back.
          return document3?.Markup;
      });
    }

    /// <summary>
    /// Registers a plugin handler that builds the VAT invoice items for an order. Only one such
    /// handler can be registered at a time.
    /// </summary>
    private IDisposable RegisterBuildEInvoiceOrderItemsHandler(
      Func<(IOrder, Guid?, IxteMexApiV10::IxteMex.Api.Data.Payments.PaymentSplitMode, IReadOnlyCollection<(Guid?, Decimal, bool)>, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.UI.VatInvoiceOrderItem>), IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.UI.VatInvoiceOrderItem>> handler)
    {
      // The host input holds the order, an optional Guid, a payment split mode, a collection of
      // (Guid?, amount, flag) tuples and the host's current item list.
      IDisposable registration = ServiceProviderFactory.Integrations.TryRegisterBuildEInvoiceOrderItemsHandler((Func<(IBaseOrderEntity, Guid?, Brarovo.CashServer.Services.Data.PaymentSplitMode, IReadOnlyCollection<(Guid?, Decimal, bool)>, IReadOnlyCollection<Brarovo.CashServer.Services.Data.VatInvoiceOrderItem>), IReadOnlyCollection<Brarovo.CashServer.Services.Data.VatInvoiceOrderItem>>) (x =>
      {
        V10Preview2.Data.Projector projector = new V10Preview2.Data.Projector();
        IOrder order = projector.CreateFrom(x.Item1);
        // Each guest id of the order is collected with GuidComparer, and the set is used below to
        // check the guest ids of the items the plugin returns.
        HashSet<Guid> orderGuests = x.Item1.Guests.Select<IBaseOrderGuest, Guid>(g => g.Id).ToHashSetImplicit<Guid>(GuidComparer.Default);
        try
        {
          // The split mode and the host items are converted to API types inside the try block, so
          // a failure while converting is also logged and ends in null.
          IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.UI.VatInvoiceOrderItem> orderItems = handler((order, x.Item2, x.Item3.ToApiPaymentSplitMode(), x.Item4, x.Item5.Select<Brarovo.CashServer.Services.Data.VatInvoiceOrderItem, IxteMexApiV10::IxteMex.Api.UI.VatInvoiceOrderItem>(y => y.ConvertToApi()).ToList<IxteMexApiV10::IxteMex.Api.UI.VatInvoiceOrderItem>()));
          // A null result stays null. Otherwise each API item is converted back and given a
          // membership test against the order's guest set.
          return orderItems == null ? null : (IReadOnlyCollection<Brarovo.CashServer.Services.Data.VatInvoiceOrderItem>) orderItems.Select<IxteMexApiV10::IxteMex.Api.UI.VatInvoiceOrderItem, Brarovo.CashServer.Services.Data.VatInvoiceOrderItem>(i => i.ConvertFromApi(new Func<Guid, bool>(((ISet<Guid>)orderGuests).Contains))).ToList<Brarovo.CashServer.Services.Data.VatInvoiceOrderItem>();
        }
        catch (Exception ex)
        {
          Log.Warn(string.Format("BuildEInvoiceOrderItemsHandler provided by plugin “{0}” thrown an exception for order #{1} ({2}): {3}", plugin.Name, x.Item1.Number, x.Item1.Id, ex));
          // Null is also returned after an exception, so the host cannot tell a failed handler
          // from one that returned null.
          return null;
        }
      }), this.plugin.Name);
      // A null registration means a handler for building e-invoice items is already registered, so
      // the call throws.
      if (registration == null)
        throw new InvalidOperationException("BuildEInvoiceOrderItemsHandler has already been registered.");
      return registration;
    }

    /// <summary>
    /// Registers an identifier-code handler with the device integrations after logging its source
    /// key and description.
    /// </summary>
    private IDisposable RegisterIdentifierCodeHandler(IRemotableIdentifierCodeHandler handler)
    {
      if (handler == null)
        throw new ArgumentNullException(nameof (handler));
      Log.Info("Registered IdentifierCodeHandler with key=" + handler.SourceKey + ", description=" + handler.Description);
      // The handler is wrapped together with the logger and the plugin, and the host receives the
      // wrapper rather than the plugin's object.
      return ServiceProviderFactory.DevicesIntegrations.RegisterIdentifierCodeHandler(new IxteMex.Api.V10Preview2.Device.IdentifierCodeHandlerWrapper(handler, Log, this.plugin));
    }

    /// <summary>
    /// Returns the first product with a barcode that matches, or null if none matches. Deleted
    /// products are searched only when includeDeleted is set.
    /// </summary>
    private static IProduct GetProductByBarcode(string barcode, bool includeDeleted)
    {
      // Barcodes are compared with ordinal, case-insensitive equality, so "abc12" matches a
      // product that holds "ABC12". The first match in query order is returned.
      return includeDeleted ? Services.ServerEntities.GetAll<IProduct>(p => ((IEnumerable<string>)p.Barcodes).Any<string>(b => string.Equals(b, barcode, StringComparison.OrdinalIgnoreCase))).FirstOrDefault<IProduct>() : Services.ServerEntities.GetAllNotDeleted<IProduct>(p => ((IEnumerable<string>)p.Barcodes).Any<string>(b => string.Equals(b, barcode, StringComparison.OrdinalIgnoreCase))).FirstOrDefault<IProduct>();
    }

    /// <summary>
    /// Sets or changes the external courier data on the delivery order that holds the given ride,
    /// and saves it under a lock.
    /// </summary>
    private void ChangeRideExternalCourier(
      IUser authUser,
      Guid rideId,
      string courierName,
      string courierPhone,
      string courierComment)
    {
      // The ride is found through its delivery order. An unknown ride id throws
      // EntityNotFoundException for the API Ride type.
      IDeliveryOrderEntity deliveryByRideId = Services.Deliveries.TryGetDeliveryByRideId(rideId);
      if (deliveryByRideId == null)
        throw new EntityNotFoundException(rideId, typeof (IxteMexApiV10::IxteMex.Api.Data.Brd.Ride));
      // The string arguments are checked before a lock is taken. Name, phone and comment are
      // limited to 180, 40 and 1000 characters.
      EditSessionWriter.PrecheckStringPropertyConstraints(courierName, nameof (courierName), false, 180);
      EditSessionWriter.PrecheckStringPropertyConstraints(courierPhone, nameof (courierPhone), false, 40);
      EditSessionWriter.PrecheckStringPropertyConstraints(courierComment, nameof (courierComment), false, 1000);
      // The delivery is locked for the whole edit, and CheckLock runs before the builder is
      // created.
      using (ILockHolder lockSilent = this.GetLockSilent(deliveryByRideId))
      {
        CheckLock(lockSilent);
        IDeliveryOrderBuilder entityBuilder = deliveryByRideId.CreateBuilder();
        // When SetExternalCourierServiceData returns false, the method returns without saving, and
        // the lock is released by the using block.
        if (!this.SetExternalCourierServiceData(entityBuilder, courierName, courierPhone, courierComment, authUser))
          return;
        // The save passes the held locked objects, so it goes through the lock acquired above.
        entityBuilder.ToBaseOrder().Save(lockSilent.LockedObjects);
      }
    }

    /// <summary>
    /// Changes the status of a ride and its details, then applies the side effects of the new
    /// status, all in one save under a lock.
    /// </summary>
    private void ChangeRideStatus(
      IUser authUser,
      Guid rideId,
      IxteMexApiV10::IxteMex.Api.Data.Brd.RideStatus newStatus,
      string newStatusDetails)
    {
      IDeliveryOrderEntity deliveryByRideId = Services.Deliveries.TryGetDeliveryByRideId(rideId);
      if (deliveryByRideId == null)
        throw new EntityNotFoundException(rideId, typeof (IxteMexApiV10::IxteMex.Api.Data.Brd.Ride));
      Brarovo.CashServer.Services.Data.Ride currentRide = deliveryByRideId.Delivery.CurrentRide;
      Brarovo.CashServer.Services.Data.Deliveries.RideStatus toCashServerRideStatus = newStatus.ToCashServerRideStatus();
      // If the converted status and the details both equal the current ones, the method ends here,
      // before any validation, locking, saving or event.
      if (currentRide.Status == toCashServerRideStatus && currentRide.StatusDetails == newStatusDetails)
        return;
      // Only the details string is checked, with a limit of 1000 characters.
      EditSessionWriter.PrecheckStringPropertyConstraints(newStatusDetails, nameof (newStatusDetails), false, 1000);
      using (ILockHolder lockSilent = this.GetLockSilent(deliveryByRideId))
      {
        CheckLock(lockSilent);
        IDeliveryOrderBuilder entityBuilder = deliveryByRideId.CreateBuilder();
        // The status and details are set first, and the delivery is marked if the status indicates
        // a problem.
        ServiceFactory.Instance.Deliveries.SetRideStatusAndMarkDeliveryIfProblem(entityBuilder, toCashServerRideStatus, newStatusDetails);
        // Entering CourierHasLeft or TaxiHasLeft clears the external courier data, so stale
        // courier details do not stay on a ride taken by another courier.
        if (newStatus == IxteMexApiV10::IxteMex.Api.Data.Brd.RideStatus.TaxiHasLeft || newStatus == IxteMexApiV10::IxteMex.Api.Data.Brd.RideStatus.CourierHasLeft)
          this.SetExternalCourierServiceData(entityBuilder, null, authUser);
        // For DeliveryFinished, the delivery is also marked as delivered on the same builder
        // before the save.
        if (newStatus == IxteMexApiV10::IxteMex.Api.Data.Brd.RideStatus.DeliveryFinished)
          Services.Deliveries.TrySetDeliveryDelivered(entityBuilder);
        // The ride-finished front event is fired with the user and the customer from the builder,
        // before the save below.
        if (newStatus == IxteMexApiV10::IxteMex.Api.Data.Brd.RideStatus.DeliveryFinished)
          ServiceFactory.Instance.FrontEvents.FireDeliveryRideFinished(entityBuilder, authUser, entityBuilder.Delivery.GetCustomer());
        // All changes of this call are saved together with the held locked objects.
        entityBuilder.ToBaseOrder().Save(lockSilent.LockedObjects);
        // currentRide was read before the builder was changed, so the log shows the old status
        // next to the new one.
        Log.Debug((object) string.Format("Status of a ride with id = '{0}' of a delivery order #'{1} {2}' changed by plugin '{3}'", rideId, deliveryByRideId.Number, deliveryByRideId.Id, plugin.Name) + string.Format(" from '{0}' to '{1}'. New status details are: '{2}'", currentRide.Status, newStatus, newStatusDetails));
      }
    }
  }
}
