/*
 * Implements the V10Preview1 operation interface for plugins by forwarding each explicit member to
 * an internal overload of the same name in this partial class. Every member runs the same
 * sequence: check once whether trace logging is on, record a tagged metric, log a start line,
 * validate arguments and call restrictions, convert plugin-supplied objects to local ones, then
 * call the internal overload inside a PreventDisposing scope, project the result back where one is
 * returned, and log an end line. The extern alias lets the V10Preview1 API types sit beside
 * same-named types from the default references.
 */
extern alias IxteMexApiV10Preview1;
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using AdvancedRpcLib;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Menu;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using ChequeAdditionalInfo = IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrganizationDetailsInfo = IxteMex.Api.Data.Payments.OrganizationDetailsInfo;

#endregion

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
  internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
  {
    #region IOperationServiceInternal implementation

    void IOperationServiceInternal.EnablePreliminaryOrdersScreen()
    {
      // The trace level is checked once, and that answer governs both the start and end lines, so
      // a level change during the call cannot produce an end line without a start line.
      var topLevelOperationLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      // The GUID exists only to pair the start and end trace lines of one call. When tracing is
      // off it stays empty and is never written, which skips the cost of generating one.
      var operationHash = topLevelOperationLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      // The metric is recorded before any validation in every member here, so rejected calls are
      // counted too. Tags identify the API version and the calling plugin's name and version.
      BrarovoMetrics.RecordWithTags("brarovo.api.enable_preliminary_orders_screen", new Dictionary<string, object>
      {
        { "brarovo.api_version", "V10Preview1" },
        { "brarovo.plugin.name", plugin.Name },
        { "brarovo.plugin.version", plugin.Version },
      });

      if (topLevelOperationLoggingEnabled)
      {
        Log.Trace($"Start method EnablePreliminaryOrdersScreen from plugin “{plugin.Name}” ({operationHash})");
      }

      // The internal call and the end trace sit inside this scope. If the internal call throws,
      // the scope is still disposed, but no end line is written, so a start line with no matching
      // hash marks a failed call.
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name);
        // Nothing is returned, so there is no projection step as in the members that return data.
        EnablePreliminaryOrdersScreen();

        if (topLevelOperationLoggingEnabled)
        {
          Log.Trace($"End method EnablePreliminaryOrdersScreen from plugin “{plugin.Name}” ({operationHash})");
        }
      }
    }
    
    IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(string cardNumber)
    {
      var topLevelOperationLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var operationHash = topLevelOperationLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.search_discount_card_by_number", new Dictionary<string, object>
      {
        { "brarovo.api_version", "V10Preview1" },
        { "brarovo.plugin.name", plugin.Name },
        { "brarovo.plugin.version", plugin.Version },
      });
      
      if (topLevelOperationLoggingEnabled)
      {
        Log.Trace($"Start method SearchDiscountCardByNumber from plugin “{plugin.Name}” with argument(s) cardNumber=\"{cardNumber}\" ({operationHash})");
      }
      
      // Only null is rejected here. An empty card number passes on to the internal search
      // unchanged.
      if (cardNumber == null)
      {
        throw new ArgumentNullException(nameof(cardNumber));
      }
      
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling SearchDiscountCardByNumber operation", plugin.Name);
        // The internal search result is converted by a fresh Projector into the V10Preview1
        // IDiscountCard shape before it leaves the method.
        var result = new Projector().CreateFrom(SearchDiscountCardByNumber(cardNumber));

        if (topLevelOperationLoggingEnabled)
        {
          Log.Trace($"End method SearchDiscountCardByNumber from plugin “{plugin.Name}” with {result} ({operationHash})");
        }
        
        return result;
      }
    }

    IDiscountCard IOperationServiceInternal.CreateDiscountCard(string cardNumber, string ownerName, IPriceCategory priceCategory, IDiscountType discountType)
    {
      var topLevelOperationLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var operationHash = topLevelOperationLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.create_discount_card", new Dictionary<string, object>
      {
        { "brarovo.api_version", "V10Preview1" },
        { "brarovo.plugin.name", plugin.Name },
        { "brarovo.plugin.version", plugin.Version },
      });
      
      if (topLevelOperationLoggingEnabled)
      {
        // The price category and discount type are logged by Id with null-conditional access,
        // because both may be null at this point.
        Log.Trace($"Start method CreateDiscountCard from plugin “{plugin.Name}” with argument(s) cardNumber=\"{cardNumber}\" ownerName=\"{ownerName}\" priceCategory=\"{priceCategory?.Id}\" discountType=\"{discountType?.Id}\" ({operationHash})");
      }
      
      if (cardNumber == null)
      {
        throw new ArgumentNullException(nameof(cardNumber));
      }
      if (ownerName == null)
      {
        throw new ArgumentNullException(nameof(ownerName));
      }
      // Calls are allowed only from the default operation service, whose extensionPoint is None.
      // An instance handed to a notification event handler carries another value and is refused
      // before any data is converted.
      if (extensionPoint != ExtensionPoints.None)
      {
        throw new InvalidOperationException("Method “CreateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
      }
      
      // Both references are optional. A null input stays null, and a non-null one is swapped for
      // the local object that GetPriceCategorySource or GetDiscountTypeSource returns, so the
      // internal overload never receives the plugin's instances.
      var localPriceCategory = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
      var localDiscountType = discountType != null ? GetDiscountTypeSource(discountType) : null;
      
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling CreateDiscountCard operation", plugin.Name);
        // The argument order must match the internal overload: card number, owner name, local
        // price category, local discount type.
        var result = new Projector().CreateFrom(CreateDiscountCard(cardNumber, ownerName, localPriceCategory, localDiscountType));

        if (topLevelOperationLoggingEnabled)
        {
          Log.Trace($"End method CreateDiscountCard from plugin “{plugin.Name}” with {result} ({operationHash})");
        }
        
        return result;
      }
    }

    IDiscountCard IOperationServiceInternal.UpdateDiscountCard(Guid id, string ownerName, IPriceCategory priceCategory, IDiscountType cardDiscountType)
    {
      var topLevelOperationLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var operationHash = topLevelOperationLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.update_discount_card", new Dictionary<string, object>
      {
        { "brarovo.api_version", "V10Preview1" },
        { "brarovo.plugin.name", plugin.Name },
        { "brarovo.plugin.version", plugin.Version },
      });
      
      if (topLevelOperationLoggingEnabled)
      {
        Log.Trace($"Start method UpdateDiscountCard from plugin “{plugin.Name}” with argument(s) id=\"{id}\" ownerName=\"{ownerName}\" priceCategory=\"{priceCategory?.Id}\" cardDiscountType=\"{cardDiscountType?.Id}\" ({operationHash})");
      }
      
      // The id is a Guid value type and cannot be null, so only the owner name is checked. Unlike
      // CreateDiscountCard, there is no card number to validate.
      if (ownerName == null)
      {
        throw new ArgumentNullException(nameof(ownerName));
      }
      if (extensionPoint != ExtensionPoints.None)
      {
        throw new InvalidOperationException("Method “UpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
      }
      
      var localPriceCategory = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
      // The parameter is named cardDiscountType here, but it is resolved exactly like discountType
      // in CreateDiscountCard, with null kept as null.
      var localDiscountType = cardDiscountType != null ? GetDiscountTypeSource(cardDiscountType) : null;
      
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling UpdateDiscountCard operation", plugin.Name);
        // Like creation, the update result is projected back into a new IDiscountCard rather than
        // returned as the internal object.
        var result = new Projector().CreateFrom(UpdateDiscountCard(id, ownerName, localPriceCategory, localDiscountType));

        if (topLevelOperationLoggingEnabled)
        {
          Log.Trace($"End method UpdateDiscountCard from plugin “{plugin.Name}” with {result} ({operationHash})");
        }
        
        return result;
      }
    }
    
    bool IOperationServiceInternal.AddClientToOrder(IOrder order, IClient client, ICredentials credentials)
    {
      var topLevelOperationLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var operationHash = topLevelOperationLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.add_client_to_order", new Dictionary<string, object>
      {
        { "brarovo.api_version", "V10Preview1" },
        { "brarovo.plugin.name", plugin.Name },
        { "brarovo.plugin.version", plugin.Version },
      });
      
      if (topLevelOperationLoggingEnabled)
      {
        Log.Trace($"Start method AddClientToOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" client=\"{client?.Id}\" ({operationHash})");
      }
      
      // Credentials are checked first, so when several arguments are null the exception names
      // credentials. Order and client follow in that order.
      if (credentials == null)
      {
        throw new ArgumentNullException(nameof(credentials));
      }
      if (order == null)
      {
        throw new ArgumentNullException(nameof(order));
      }
      if (client == null)
      {
        throw new ArgumentNullException(nameof(client));
      }
      // Conversion happens after validation and outside the PreventDisposing scope, so a failure
      // there throws before the scope is entered.
      var localOrder = GetOrderSource(order);
      var localClient = GetClientSource(client);
      
      using (PreventDisposing())
      {
        // The user is resolved from the credentials inside the scope, and the internal call acts
        // on behalf of that user rather than the plugin itself.
        var user = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling AddClientToOrder operation", plugin.Name);
        // The bool comes straight from the internal overload with no projection.
        var result = AddClientToOrder(user, localOrder, localClient);

        if (topLevelOperationLoggingEnabled)
        {
          Log.Trace($"End method AddClientToOrder from plugin “{plugin.Name}” with {result} ({operationHash})");
        }
        
        return result;
      }
    }

    bool IOperationServiceInternal.RemoveOrderClient(IOrder order, IClient client, ICredentials credentials)
    {
      var topLevelOperationLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var operationHash = topLevelOperationLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.remove_order_client", new Dictionary<string, object>
      {
        { "brarovo.api_version", "V10Preview1" },
        { "brarovo.plugin.name", plugin.Name },
        { "brarovo.plugin.version", plugin.Version },
      });
      
      if (topLevelOperationLoggingEnabled)
      {
        Log.Trace($"Start method RemoveOrderClient from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" client=\"{client?.Id}\" ({operationHash})");
      }
      
      if (credentials == null)
      {
        throw new ArgumentNullException(nameof(credentials));
      }
      if (order == null)
      {
        throw new ArgumentNullException(nameof(order));
      }
      if (client == null)
      {
        throw new ArgumentNullException(nameof(client));
      }
      // Validation and conversion mirror AddClientToOrder, so the two stay symmetric in which
      // argument errors they raise and in what order.
      var localOrder = GetOrderSource(order);
      var localClient = GetClientSource(client);
      
      using (PreventDisposing())
      {
        var user = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling RemoveOrderClient operation", plugin.Name);
        // As with adding, the internal bool is passed to the caller unchanged.
        var result = RemoveOrderClient(user, localOrder, localClient);

        if (topLevelOperationLoggingEnabled)
        {
          Log.Trace($"End method RemoveOrderClient from plugin “{plugin.Name}” with {result} ({operationHash})");
        }
        
        return result;
      }
    }
    
    /// <summary>
    /// Unlike the client operations, this takes no credentials and resolves no user. The referrer
    /// is a bare Guid passed through unvalidated.
    /// </summary>
    void IOperationServiceInternal.AddBraratroCardReferrerToOrder(IOrder order, Guid referrerId)
    {
      var topLevelOperationLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var operationHash = topLevelOperationLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.add_braratro_card_referrer_to_order", new Dictionary<string, object>
      {
        { "brarovo.api_version", "V10Preview1" },
        { "brarovo.plugin.name", plugin.Name },
        { "brarovo.plugin.version", plugin.Version },
      });
      
      if (topLevelOperationLoggingEnabled)
      {
        Log.Trace($"Start method AddBraratroCardReferrerToOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" referrerId=\"{referrerId}\" ({operationHash})");
      }
      
      if (order == null)
      {
        throw new ArgumentNullException(nameof(order));
      }
      // Only order is null-checked. The extension point restriction applies before the order is
      // converted.
      if (extensionPoint != ExtensionPoints.None)
      {
        throw new InvalidOperationException("Method “AddBraratroCardReferrerToOrder” cannot be called using operation service of notification event handler, use default operation service.");
      }
      
      var localOrder = GetOrderSource(order);
      
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling AddBraratroCardReferrerToOrder operation", plugin.Name);
        AddBraratroCardReferrerToOrder(localOrder, referrerId);

        if (topLevelOperationLoggingEnabled)
        {
          Log.Trace($"End method AddBraratroCardReferrerToOrder from plugin “{plugin.Name}” ({operationHash})");
        }
      }
    }

    IReadOnlyList<IPaymentType> IOperationServiceInternal.GetActivePaymentTypes(string paymentSystemKey)
    {
      var topLevelOperationLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var operationHash = topLevelOperationLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.get_active_payment_types", new Dictionary<string, object>
      {
        { "brarovo.api_version", "V10Preview1" },
        { "brarovo.plugin.name", plugin.Name },
        { "brarovo.plugin.version", plugin.Version },
      });
      
      if (topLevelOperationLoggingEnabled)
      {
        Log.Trace($"Start method GetActivePaymentTypes from plugin “{plugin.Name}” with argument(s) paymentSystemKey=\"{paymentSystemKey}\" ({operationHash})");
      }
      
      // Only a null key is rejected. An unknown or empty key goes to the internal lookup as is.
      if (paymentSystemKey == null)
      {
        throw new ArgumentNullException(nameof(paymentSystemKey));
      }
      
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling GetActivePaymentTypes operation", plugin.Name);
        // One Projector instance is shared across all items in the list, unlike the single-result
        // members that create one per call.
        var projector = new Projector();
        // ToList forces the lazy Select to run here, inside the PreventDisposing scope. Without
        // it, projection would happen when the caller enumerated, after the scope had closed. The
        // materialized list also supplies the Count for the end trace.
        var result = GetActivePaymentTypes(paymentSystemKey).Select(e => projector.CreateFrom(e)).ToList();
        
        if (topLevelOperationLoggingEnabled)
        {
          Log.Trace($"End method GetActivePaymentTypes from plugin “{plugin.Name}” with {result.Count} items ({operationHash})");
        }
        
        return result;
      }
    }

    /// <summary>
    /// The parameters are capitalized (Order, DiscountItem) and nameof reports them that way in
    /// exceptions. The internal call is GetSelectiveDiscountItemSettings, not a Try-named overload.
    /// </summary>
    ISelectiveDiscountItemSettings IOperationServiceInternal.TryGetSelectiveDiscountItemSettings(IOrder Order, IDiscountItem DiscountItem)
    {
      var topLevelOperationLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var operationHash = topLevelOperationLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.try_get_selective_discount_item_settings", new Dictionary<string, object>
      {
        { "brarovo.api_version", "V10Preview1" },
        { "brarovo.plugin.name", plugin.Name },
        { "brarovo.plugin.version", plugin.Version },
      });
      
      if (topLevelOperationLoggingEnabled)
      {
        // DiscountItem is written through its own string form rather than an Id, so what appears
        // in the trace depends on that type's ToString.
        Log.Trace($"Start method TryGetSelectiveDiscountItemSettings from plugin “{plugin.Name}” with argument(s) Order=\"{Order?.Id}\" DiscountItem=\"{DiscountItem}\" ({operationHash})");
      }
      
      if (Order == null)
      {
        throw new ArgumentNullException(nameof(Order));
      }
      if (DiscountItem == null)
      {
        throw new ArgumentNullException(nameof(DiscountItem));
      }
      
      // Only the order is converted to a local object. The discount item is passed to the internal
      // call as the plugin supplied it.
      var localOrder = GetOrderSource(Order);
      
      using (PreventDisposing())
      {
        Log.DebugFormat("Plugin “{0}” is calling TryGetSelectiveDiscountItemSettings operation", plugin.Name);
        // The settings come back without projection, typed directly as the interface the member
        // returns.
        var result = GetSelectiveDiscountItemSettings(localOrder, DiscountItem);

        if (topLevelOperationLoggingEnabled)
        {
          Log.Trace($"End method TryGetSelectiveDiscountItemSettings from plugin “{plugin.Name}” with {result} ({operationHash})");
        }
        
        return result;
      }
    }

    IClient IOperationServiceInternal.TryGetClientByPhone(string phone, ICredentials credentials)
    {
      var topLevelOperationLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var operationHash = topLevelOperationLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.try_get_client_by_phone", new Dictionary<string, object>
      {
        { "brarovo.api_version", "V10Preview1" },
        { "brarovo.plugin.name", plugin.Name },
        { "brarovo.plugin.version", plugin.Version },
      });
      
      if (topLevelOperationLoggingEnabled)
      {
        Log.Trace($"Start method TryGetClientByPhone from plugin “{plugin.Name}” with argument(s) phone=\"{phone}\" ({operationHash})");
      }
      
      // Credentials are checked before phone, so a call with both null reports credentials.
      if (credentials == null)
      {
        throw new ArgumentNullException(nameof(credentials));
      }
      if (phone == null)
      {
        throw new ArgumentNullException(nameof(phone));
      }
      
      using (PreventDisposing())
      {
        var user = GetUser(credentials);
        // The internal lookup runs for the resolved user, and its result goes through a new
        // Projector before being returned.
        var result = new Projector().CreateFrom(TryGetClientByPhone(user, phone));

        if (topLevelOperationLoggingEnabled)
        {
          Log.Trace($"End method TryGetClientByPhone from plugin “{plugin.Name}” with {result} ({operationHash})");
        }
        
        return result;
      }
    }

    IClient IOperationServiceInternal.TryGetClientByCardNumber(string cardNumber, ICredentials credentials)
    {
      var topLevelOperationLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var operationHash = topLevelOperationLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.try_get_client_by_card_number", new Dictionary<string, object>
      {
        { "brarovo.api_version", "V10Preview1" },
        { "brarovo.plugin.name", plugin.Name },
        { "brarovo.plugin.version", plugin.Version },
      });
      
      if (topLevelOperationLoggingEnabled)
      {
        Log.Trace($"Start method TryGetClientByCardNumber from plugin “{plugin.Name}” with argument(s) cardNumber=\"{cardNumber}\" ({operationHash})");
      }
      
      // Same order as the phone lookup: credentials first, then the card number.
      if (credentials == null)
      {
        throw new ArgumentNullException(nameof(credentials));
      }
      if (cardNumber == null)
      {
        throw new ArgumentNullException(nameof(cardNumber));
      }
      
      using (PreventDisposing())
      {
        var user = GetUser(credentials);
        // The card number is passed through unchanged after the null check. The user comes from
        // GetUser inside the scope.
        var result = new Projector().CreateFrom(TryGetClientByCardNumber(user, cardNumber));

        if (topLevelOperationLoggingEnabled)
        {
          Log.Trace($"End method TryGetClientByCardNumber from plugin “{plugin.Name}” with {result} ({operationHash})");
        }
        
        return result;
      }
    }

    /// <summary>
    /// ChequeAdditionalInfo and OrganizationDetailsInfo resolve through the using aliases at the
    /// top of the file, not the V10Preview1 extern alias. Neither is null-checked, and both are
    /// forwarded as given.
    /// </summary>
    void IOperationServiceInternal.ProcessPrepay(
      IOrder order,
      IPaymentItem paymentItem,
      ICredentials credentials,
      ChequeAdditionalInfo chequeAdditionalInfo,
      OrganizationDetailsInfo organizationDetailsInfo)
    {
      var topLevelOperationLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
      var operationHash = topLevelOperationLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;

      BrarovoMetrics.RecordWithTags("brarovo.api.process_prepay", new Dictionary<string, object>
      {
        { "brarovo.api_version", "V10Preview1" },
        { "brarovo.plugin.name", plugin.Name },
        { "brarovo.plugin.version", plugin.Version },
      });
      
      if (topLevelOperationLoggingEnabled)
      {
        // Order and paymentItem are logged by Id. The two info objects are interpolated whole, so
        // their ToString decides the output.
        Log.Trace($"Start method ProcessPrepay from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" paymentItem=\"{paymentItem?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" organizationDetailsInfo=\"{organizationDetailsInfo}\" ({operationHash})");
      }
      
      if (credentials == null)
      {
        throw new ArgumentNullException(nameof(credentials));
      }
      if (order == null)
      {
        throw new ArgumentNullException(nameof(order));
      }
      if (paymentItem == null)
      {
        throw new ArgumentNullException(nameof(paymentItem));
      }
      // This is a bitwise license test. For example, if AllowedOperations shares no bit with
      // ServerOperations, the AND gives None and the call is refused. If even one ServerOperations
      // bit is present, the check passes.
      if ((plugin.AllowedOperations & PluginOperations.ServerOperations) == PluginOperations.None)
      {
        throw new LicenseRestrictionException("Method “ProcessPrepay” isn't licensed.");
      }
      // The license check runs before the extension point check, so an unlicensed plugin calling
      // from a notification handler gets the LicenseRestrictionException.
      if (extensionPoint != ExtensionPoints.None)
      {
        throw new InvalidOperationException("Method “ProcessPrepay” cannot be called using operation service of notification event handler, use default operation service.");
      }
      
      // Only the order is converted. The payment item goes to the internal ProcessPrepay as the
      // plugin supplied it.
      var localOrder = GetOrderSource(order);
      
      using (PreventDisposing())
      {
        var user = GetUser(credentials);
        Log.DebugFormat("Plugin “{0}” is calling ProcessPrepay operation", plugin.Name);
        // This is the only member here that passes the user, a local object and two optional info
        // objects together, and nothing is returned to the plugin.
        ProcessPrepay(user, localOrder, paymentItem, chequeAdditionalInfo, organizationDetailsInfo);

        if (topLevelOperationLoggingEnabled)
        {
          Log.Trace($"End method ProcessPrepay from plugin “{plugin.Name}” ({operationHash})");
        }
      }
    }
    #endregion
  }
}
