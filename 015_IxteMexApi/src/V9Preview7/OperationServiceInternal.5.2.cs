/*
 * Exposes a group of operation-service calls to a plugin by forwarding each interface method to a
 * same-named private overload of this partial class. Each wrapper traces its arguments, rejects
 * missing required arguments, and most refuse to run when extensionPoint is not None. Wrapped
 * inputs such as cash registers, printers, users, sections or kitchen orders go through a
 * Get...Source method first. The inner call then runs inside a PreventDisposing scope, where
 * credentials become a user for the methods that take them. Results are traced on the way out and
 * returned as the inner call gave them, except the kitchen order lookup, which projects its
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview7.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V9Preview7 {
  /// <summary>
  /// Wrapper for IOperationService of cash server binding.
  /// </summary>
  internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
    /// <summary>
    /// Validates and forwards a fiscal-tags request. A null cashRegister is not checked here and is
    /// handed to GetCashRegisterInfoSource unchanged.
    /// </summary>
    FiscalTagsResult IOperationServiceInternal.GetDocumentFiscalTags(ICashRegisterInfo cashRegister, GetFiscalTagsTask task, ICredentials credentials) {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.GetDocumentFiscalTags)} with argument(s) cashRegister={cashRegister} task={task} ");
      
      // The else-if chain reports only the first missing argument: with both credentials and task
      // null, the exception names credentials.
      if (credentials == null) {
        throw new ArgumentNullException("credentials");
      } else if (task == null) {
        throw new ArgumentNullException("task");
      }
      // An instance whose extensionPoint is anything but None, which the message ties to
      // notification event handlers, refuses the call before any argument is resolved or any user
      // is looked up.
      if (extensionPoint != ExtensionPoints.None) {
        throw new InvalidOperationException("Method “GetDocumentFiscalTags” cannot be called using operation service of notification event handler, use default operation service.");
      }
      
      // The cash register is resolved before the PreventDisposing scope is entered, so an
      // exception from this step escapes without the scope ever being created.
      var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
      // The using statement disposes the object from PreventDisposing whether the inner call
      // returns or throws, so the credential lookup, the logging and the forwarded call all run
      // inside that scope.
      using (PreventDisposing()) {
        var user = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.GetDocumentFiscalTags));
        // Calls the private overload with the resolved user and source; the result is traced and
        // returned as is.
        var result = GetDocumentFiscalTags(user, cashRegisterSource, task);
        Log.Trace($"End method {nameof(IOperationServiceInternal.GetDocumentFiscalTags)} with {result}");
        return result;
      }
    }

    /// <summary>
    /// Same wrapper shape as the fiscal-tags call, forwarding the settings list to the private
    /// ConfigureSettings overload. The start trace records only the number of settings, not their
    /// contents.
    /// </summary>
    ConfigureDeviceSettingsResult IOperationServiceInternal.ConfigureSettings(ICashRegisterInfo cashRegister, List<DeviceSetting> settings, ICredentials credentials) {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.ConfigureSettings)} with argument(s) cashRegister={cashRegister} settings within {settings.Count()} items ");
      
      // credentials is checked before settings, so when both are null the exception names
      // credentials.
      if (credentials == null) {
        throw new ArgumentNullException("credentials");
      } else if (settings == null) {
        throw new ArgumentNullException("settings");
      }
      if (extensionPoint != ExtensionPoints.None) {
        throw new InvalidOperationException("Method “ConfigureSettings” cannot be called using operation service of notification event handler, use default operation service.");
      }
      
      var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
      using (PreventDisposing()) {
        var user = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.ConfigureSettings));
        var result = ConfigureSettings(user, cashRegisterSource, settings);
        Log.Trace($"End method {nameof(IOperationServiceInternal.ConfigureSettings)} with {result}");
        return result;
      }
    }

    /// <summary>
    /// Forwards a start request for a cash register and returns nothing. Only credentials is
    /// required, and the register reaches GetCashRegisterInfoSource without a null check here.
    /// </summary>
    void IOperationServiceInternal.CashRegisterStart(ICashRegisterInfo cashRegister, ICredentials credentials) {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.CashRegisterStart)} with argument(s) cashRegister={cashRegister} ");
      
      if (credentials == null) {
        throw new ArgumentNullException("credentials");
      }
      if (extensionPoint != ExtensionPoints.None) {
        throw new InvalidOperationException("Method “CashRegisterStart” cannot be called using operation service of notification event handler, use default operation service.");
      }

      var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
      using (PreventDisposing()) {
        var user = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.CashRegisterStart));
        // With no result to trace, the end trace carries only the method name.
        CashRegisterStart(user, cashRegisterSource);
        Log.Trace($"End method {nameof(IOperationServiceInternal.CashRegisterStart)}");
      }
    }

    /// <summary>
    /// Stop counterpart of CashRegisterStart with the same checks and order: credentials required,
    /// extension point must be None, register resolved before the scope, user resolved inside it.
    /// </summary>
    void IOperationServiceInternal.CashRegisterStop(ICashRegisterInfo cashRegister, ICredentials credentials) {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.CashRegisterStop)} with argument(s) cashRegister={cashRegister} ");
      
      if (credentials == null) {
        throw new ArgumentNullException("credentials");
      }
      if (extensionPoint != ExtensionPoints.None) {
        throw new InvalidOperationException("Method “CashRegisterStop” cannot be called using operation service of notification event handler, use default operation service.");
      }
      
      var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
      using (PreventDisposing()) {
        var user = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.CashRegisterStop));
        CashRegisterStop(user, cashRegisterSource);
        Log.Trace($"End method {nameof(IOperationServiceInternal.CashRegisterStop)}");
      }
    }

    /// <summary>
    /// Forwards a ChequeSale for the marking check. credentials is tested before chequeSale, so the
    /// first null of the two names the exception.
    /// </summary>
    CheckFfd12MarkingResult IOperationServiceInternal.CheckFfd12Marking(ICashRegisterInfo cashRegister, ChequeSale chequeSale, ICredentials credentials) {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.CheckFfd12Marking)} with argument(s) cashRegister={cashRegister} chequeSale={chequeSale} ");
      
      if (credentials == null) {
        throw new ArgumentNullException("credentials");
      } else if (chequeSale == null) {
        throw new ArgumentNullException("chequeSale");
      }
      if (extensionPoint != ExtensionPoints.None) {
        throw new InvalidOperationException("Method “CheckFfd12Marking” cannot be called using operation service of notification event handler, use default operation service.");
      }
      
      var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
      using (PreventDisposing()) {
        var user = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.CheckFfd12Marking));
        // chequeSale goes to the inner overload as the caller's object, without a Get...Source
        // mapping like the one applied to the cash register.
        var result = CheckFfd12Marking(user, cashRegisterSource, chequeSale);
        Log.Trace($"End method {nameof(IOperationServiceInternal.CheckFfd12Marking)} with {result}");
        return result;
      }
    }

    /// <summary>
    /// Looks up a point of sale for a cooking place type. Unlike the credential-taking wrappers, it
    /// needs no user and writes no plugin debug line; cookingPlaceType is its only required
    /// argument.
    /// </summary>
    IPointOfSale IOperationServiceInternal.TryGetPointOfSaleByCookingPlaceType(ICookingPlaceType cookingPlaceType) {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.TryGetPointOfSaleByCookingPlaceType)} with argument(s) cookingPlaceType={cookingPlaceType} ");

      if (cookingPlaceType == null) {
        throw new ArgumentNullException(nameof(cookingPlaceType));
      }
      if (extensionPoint != ExtensionPoints.None) {
        throw new InvalidOperationException($"Method “{nameof(IOperationServiceInternal.TryGetPointOfSaleByCookingPlaceType)}” cannot be called using operation service of notification event handler, use default operation service.");
      }

      // The cooking place type is mapped to its source before the scope is entered, the same order
      // used for cash registers elsewhere.
      var cookingPlaceTypeSource = GetCookingPlaceTypeSource(cookingPlaceType);
      using (PreventDisposing()) {
        var result = TryGetPointOfSaleByCookingPlaceType(cookingPlaceTypeSource);
        Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetPointOfSaleByCookingPlaceType)} with {result}");
        return result;
      }
    }

    /// <summary>
    /// Takes no credentials and does not reject a null printer; only the extension point check can
    /// stop it.
    /// </summary>
    PrinterDriverParameters IOperationServiceInternal.GetPrinterDriverParameters(IPrintingDeviceInfo printer) {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.GetPrinterDriverParameters)} with argument(s) printer={printer} ");
      
      if (extensionPoint != ExtensionPoints.None) {
        throw new InvalidOperationException("Method “GetPrinterDriverParameters” cannot be called using operation service of notification event handler, use default operation service.");
      }
      
      // A null printer skips source resolution and reaches the inner call as null; what null means
      // there is decided by the private overload.
      var printerSource = printer != null ? GetPrintingDeviceInfoSource(printer) : null;
      using (PreventDisposing()) {
        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.GetPrinterDriverParameters));
        var result = GetPrinterDriverParameters(printerSource);
        Log.Trace($"End method {nameof(IOperationServiceInternal.GetPrinterDriverParameters)} with {result}");
        return result;
      }
    }

    /// <summary>
    /// Parameterless query; the only guard is the extension point check, and the boolean from the
    /// private overload is traced and returned.
    /// </summary>
    bool IOperationServiceInternal.IsConnectedToMainTerminal() {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.IsConnectedToMainTerminal)}");
      
      if (extensionPoint != ExtensionPoints.None) {
        throw new InvalidOperationException("Method “IsConnectedToMainTerminal” cannot be called using operation service of notification event handler, use default operation service.");
      }
      
      using (PreventDisposing()) {
        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.IsConnectedToMainTerminal));
        var result = IsConnectedToMainTerminal();
        Log.Trace($"End method {nameof(IOperationServiceInternal.IsConnectedToMainTerminal)} with {result}");
        return result;
      }
    }

    /// <summary>
    /// Forwards added or updated external data for a kitchen order and its cooking items in one
    /// call. Only order is required; both dictionaries pass through unchecked. There is no
    /// extension point check, so unlike most wrappers here it runs whatever extensionPoint holds.
    /// </summary>
    void IOperationServiceInternal.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(IKitchenOrder order, IDictionary<string, ExternalDataItem> orderExternalData, IDictionary<IKitchenOrderCookingItem, IDictionary<string, ExternalDataItem>> itemsExternalData) {
      Log.Trace($"Start method ComplexAddOrUpdateKitchenOrderAndItemsExternalData with argument(s) order={order} orderExternalData={orderExternalData} itemsExternalData={itemsExternalData} ");

      if (order == null) {
        throw new ArgumentNullException(nameof(order));
      }

      // Only the order itself is mapped to its source; the cooking item keys of itemsExternalData
      // are forwarded as the caller's objects.
      var orderSource = GetKitchenOrderSource(order);
      using (PreventDisposing()) {
        // Uses a literal operation name in its messages rather than nameof, so renaming the
        // interface method leaves these log texts unchanged.
        Log.DebugFormat("Plugin “{0}” is calling ComplexAddOrUpdateKitchenOrderAndItemsExternalData operation", plugin.Name);
        ComplexAddOrUpdateKitchenOrderAndItemsExternalData(orderSource, orderExternalData, itemsExternalData);
        Log.Trace($"End method ComplexAddOrUpdateKitchenOrderAndItemsExternalData");
      }
    }

    /// <summary>
    /// Forwards deletion of the given external data keys from the order and from each listed
    /// cooking item. The rules match the add/update wrapper: order required, key sets forwarded
    /// unchecked, no extension point check.
    /// </summary>
    void IOperationServiceInternal.ComplexDeleteKitchenOrderAndItemsExternalData(IKitchenOrder order, HashSet<string> orderExternalDataKeys, IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys) {
      Log.Trace($"Start method ComplexDeleteKitchenOrderAndItemsExternalData with argument(s) order={order} orderExternalDataKeys={orderExternalDataKeys} itemsExternalDataKeys={itemsExternalDataKeys} ");

      if (order == null) {
        throw new ArgumentNullException(nameof(order));
      }

      var orderSource = GetKitchenOrderSource(order);
      using (PreventDisposing()) {
        Log.DebugFormat("Plugin “{0}” is calling ComplexDeleteKitchenOrderAndItemsExternalData operation", plugin.Name);
        ComplexDeleteKitchenOrderAndItemsExternalData(orderSource, orderExternalDataKeys, itemsExternalDataKeys);
        Log.Trace($"End method ComplexDeleteKitchenOrderAndItemsExternalData");
      }
    }

    /// <summary>
    /// Prints a cash memo for a past order. credentials and pastOrder are required and checked in
    /// that order; printer is optional.
    /// </summary>
    void IOperationServiceInternal.PrintCashMemoCheque(PastOrder pastOrder, IPrintingDeviceInfo printer, ICredentials credentials) {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.PrintCashMemoCheque)} with argument(s) pastOrder={pastOrder} printer={printer} ");

      if (credentials == null) {
        throw new ArgumentNullException(nameof(credentials));
      } else if (pastOrder == null) {
        throw new ArgumentNullException(nameof(pastOrder));
      }
      if (extensionPoint != ExtensionPoints.None) {
        throw new InvalidOperationException("Method “PrintCashMemoCheque” cannot be called using operation service of notification event handler, use default operation service.");
      }
      
      // When a printer is given it is resolved to its source; pastOrder itself is forwarded
      // unmapped.
      var printerSource = printer != null ? GetPrintingDeviceInfoSource(printer) : null;
      using (PreventDisposing()) {
        var user = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.PrintCashMemoCheque));
        PrintCashMemoCheque(user, pastOrder, printerSource);
        Log.Trace($"End method {nameof(IOperationServiceInternal.PrintCashMemoCheque)}");
      }
    }

    /// <summary>
    /// Builds the cash memo Document for a past order. It takes no credentials and has no extension
    /// point check, so it can be called whatever extensionPoint holds; only pastOrder is required.
    /// </summary>
    Document IOperationServiceInternal.GetCashMemoMarkup(PastOrder pastOrder, IPrintingDeviceInfo printingDeviceInfo) {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.GetCashMemoMarkup)} with argument(s) pastOrder={pastOrder} printingDeviceInfo={printingDeviceInfo} ");
      if (pastOrder == null) {
        throw new ArgumentNullException(nameof(pastOrder));
      }
      // The null test is written the other way round from PrintCashMemoCheque but behaves the
      // same: no device means no source lookup and null is forwarded.
      var printingDeviceSource = printingDeviceInfo == null ? null : GetPrintingDeviceInfoSource(printingDeviceInfo);
      using (PreventDisposing()) {
        Log.DebugFormat("Plugin “{0}” is calling GetCashMemoMarkup operation", plugin.Name);
        var result = GetCashMemoMarkup(pastOrder, printingDeviceSource);
        Log.Trace($"End method {nameof(IOperationServiceInternal.GetCashMemoMarkup)} with {result}");
        return result;
      }
    }

    /// <summary>
    /// Parameterless command guarded only by the extension point check; with no return value, only
    /// the name is traced at the end.
    /// </summary>
    void IOperationServiceInternal.ResetOrderCounter() {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.ResetOrderCounter)}");

      if (extensionPoint != ExtensionPoints.None) {
        throw new InvalidOperationException("Method “ResetOrderCounter” cannot be called using operation service of notification event handler, use default operation service.");
      }

      using (PreventDisposing()) {
        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.ResetOrderCounter));
        ResetOrderCounter();
        Log.Trace($"End method {nameof(IOperationServiceInternal.ResetOrderCounter)}");
      }
    }

    /// <summary>
    /// Reads card loyalty discounts for an order id. The id is forwarded without validation, there
    /// is no extension point check, and no plugin debug line is written.
    /// </summary>
    IReadOnlyList<CardLoyaltyDiscount> IOperationServiceInternal.GetCardLoyaltyDiscounts(Guid orderId) {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.GetCardLoyaltyDiscounts)} with argument(s) orderId={orderId} ");


      using (PreventDisposing()) {
        var result = GetCardLoyaltyDiscounts(orderId);
        Log.Trace($"End method {nameof(IOperationServiceInternal.GetCardLoyaltyDiscounts)} with {result}");
        return result;
      }
    }

    /// <summary>
    /// Returns the kitchen order collection from the private overload, passing includeExternalData
    /// straight through. No argument or extension point checks apply.
    /// </summary>
    IReadOnlyCollection<IKitchenOrder> IOperationServiceInternal.GetKitchenOrders(bool includeExternalData) {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.GetKitchenOrders)} with argument(s) includeExternalData={includeExternalData} ");
      
      using (PreventDisposing()) {
        var result = GetKitchenOrders(includeExternalData);
        Log.Trace($"End method {nameof(IOperationServiceInternal.GetKitchenOrders)} with {result}");
        return result;
      }
    }

    /// <summary>
    /// Unlike the other wrappers here, the result goes through a Projector's CreateFrom before
    /// being returned, so the caller gets the projected IKitchenOrder rather than the inner object.
    /// baseOrder is forwarded without a null check or source mapping.
    /// </summary>
    IKitchenOrder IOperationServiceInternal.TryGetKitchenOrderByOrder(IOrder baseOrder) {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.TryGetKitchenOrderByOrder)} with argument(s) baseOrder={baseOrder} ");
      
      using (PreventDisposing()) {
        // A new Projector is created on each call, and the projection runs inside the
        // PreventDisposing scope together with the lookup.
        var result = new Projector().CreateFrom(TryGetKitchenOrderByOrder(baseOrder));
        Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetKitchenOrderByOrder)} with {result}");
        return result;
      }
    }

    /// <summary>
    /// Returns an observable for a named external notification subscription. subscriptionName is
    /// not validated and there is no extension point check.
    /// </summary>
    IObservable<string> IOperationServiceInternal.GetExternalNotificationSubscription(string subscriptionName) {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.GetExternalNotificationSubscription)} with argument(s) subscriptionName={subscriptionName} ");
      
      using (PreventDisposing()) {
        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.GetExternalNotificationSubscription));
        var result = GetExternalNotificationSubscription(subscriptionName);
        Log.Trace($"End method {nameof(IOperationServiceInternal.GetExternalNotificationSubscription)} with {result}");
        // The observable is returned as the scope ends, so anything the caller later does with it
        // happens outside the PreventDisposing scope.
        return result;
      }
    }

    /// <summary>
    /// Forwards notificationData with subscriptionName to the private overload; both strings pass
    /// unchecked, and the call is allowed whatever extensionPoint holds.
    /// </summary>
    void IOperationServiceInternal.InvokeExternalNotification(string subscriptionName, string notificationData) {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.InvokeExternalNotification)} with argument(s) subscriptionName={subscriptionName} notificationData={notificationData} ");

      using (PreventDisposing()) {
        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.InvokeExternalNotification));
        InvokeExternalNotification(subscriptionName, notificationData);
        Log.Trace($"End method {nameof(IOperationServiceInternal.InvokeExternalNotification)}");
      }
    }

    /// <summary>
    /// Forwards cocktail-volume mark events built from barcode and optional integer volume pairs.
    /// The caller passes an IUser rather than credentials, so it is mapped with GetUserSource
    /// instead of GetUser, and that mapping happens before the scope is entered.
    /// </summary>
    void IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume(IReadOnlyCollection<(string barcode, int? volumeLiter)> egaisUnsealProductData, string fsRarId, DateTime chequeDate, IUser user, IRestaurantSection section) {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume)} with argument(s) egaisUnsealProductData={egaisUnsealProductData} fsRarId={fsRarId} chequeDate={chequeDate} user={user} section={section} ");
      // user is the only required argument; the product list, fsRarId and chequeDate are forwarded
      // unchecked.
      if (user == null) {
        throw new ArgumentNullException(nameof(user));
      }
      if (extensionPoint != ExtensionPoints.None) {
        throw new InvalidOperationException("Method “AddEgaisMarkEventForCocktailsVolume” cannot be called using operation service of notification event handler, use default operation service.");
      }

      var userSource = GetUserSource(user);
      // A null section skips GetRestaurantSectionSource and is forwarded as null.
      var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
      using (PreventDisposing()) {
        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume));
        AddEgaisMarkEventForCocktailsVolume(egaisUnsealProductData, fsRarId, chequeDate, userSource, sectionSource);
        Log.Trace($"End method {nameof(IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume)}");
      }
    }

    /// <summary>
    /// Beer variant of the cocktail wrapper with the same checks and order. Its pairs hold a
    /// product Guid and a nullable decimal volume instead of a barcode and nullable integer, and
    /// the date argument is openTime rather than chequeDate.
    /// </summary>
    void IOperationServiceInternal.AddEgaisMarkEventForBeer(IReadOnlyCollection<(Guid productId, decimal? volumeLiter)> egaisUnsealProductData, string fsRarId, DateTime openTime, IUser user, IRestaurantSection section) {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.AddEgaisMarkEventForBeer)} with argument(s) egaisUnsealProductData={egaisUnsealProductData} fsRarId={fsRarId} openTime={openTime} user={user} section={section} ");
      if (user == null) {
        throw new ArgumentNullException(nameof(user));
      }
      if (extensionPoint != ExtensionPoints.None) {
        throw new InvalidOperationException("Method “AddEgaisMarkEventForBeer” cannot be called using operation service of notification event handler, use default operation service.");
      }

      var userSource = GetUserSource(user);
      var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
      using (PreventDisposing()) {
        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.AddEgaisMarkEventForBeer));
        AddEgaisMarkEventForBeer(egaisUnsealProductData, fsRarId, openTime, userSource, sectionSource);
        Log.Trace($"End method {nameof(IOperationServiceInternal.AddEgaisMarkEventForBeer)}");
      }
    }

    /// <summary>
    /// Parameterless read guarded only by the extension point check; the collection from the
    /// private overload is traced and returned.
    /// </summary>
    IReadOnlyCollection<AlcoholMarkingProduct> IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature() {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature)}");

      if (extensionPoint != ExtensionPoints.None) {
        throw new InvalidOperationException("Method “GetAlcoholMarkingPluginNomenclature” cannot be called using operation service of notification event handler, use default operation service.");
      }

      using (PreventDisposing()) {
        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature));
        var result = GetAlcoholMarkingPluginNomenclature();
        Log.Trace($"End method {nameof(IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature)} with {result}");
        return result;
      }
    }

    /// <summary>
    /// Forwards product data tuples with fiscal and cheque identifiers. The start trace counts
    /// productDatas rather than printing them.
    /// </summary>
    void IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed(IReadOnlyList<ValueTuple<Guid, int?, string, string, decimal>> productDatas, string fsRarId, DateTime date, IUser user, string cashRegisterNumber, string shift, string chequeNumber) {
      Log.Trace($"Start method {nameof(IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed)} with argument(s) productDatas within {productDatas.Count()} items fsRarId={fsRarId} date={date} user={user} cashRegisterNumber={cashRegisterNumber} shift={shift} chequeNumber={chequeNumber} ");
      
      // Six reference arguments are required, checked in declaration order, and the first null one
      // names the exception. date is a value type and needs no check; the unnamed tuple elements
      // inside productDatas are not inspected.
      if (productDatas == null) {
        throw new ArgumentNullException("productDatas");
      } else if (fsRarId == null) {
        throw new ArgumentNullException("fsRarId");
      } else if (user == null) {
        throw new ArgumentNullException("user");
      } else if (cashRegisterNumber == null) {
        throw new ArgumentNullException("cashRegisterNumber");
      } else if (shift == null) {
        throw new ArgumentNullException("shift");
      } else if (chequeNumber == null) {
        throw new ArgumentNullException("chequeNumber");
      }
      if (extensionPoint != ExtensionPoints.None) {
        throw new InvalidOperationException("Method “AddEventToProcessProductDatasIntoClosed” cannot be called using operation service of notification event handler, use default operation service.");
      }
      
      // Only user is mapped to a source; every other argument, including the tuple list, reaches
      // the private overload unchanged.
      var userSource = GetUserSource(user);
      using (PreventDisposing()) {
        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed));
        AddEventToProcessProductDatasIntoClosed(productDatas, fsRarId, date, userSource, cashRegisterNumber, shift, chequeNumber);
        Log.Trace($"End method {nameof(IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed)}");
      }
    }
  }
}
