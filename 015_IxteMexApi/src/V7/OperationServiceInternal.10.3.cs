/*
 * Exposes part of the version 7 plugin API. Each explicit interface method follows the same
 * pipeline: it makes a per-call Guid and writes a start trace, validates arguments and sometimes
 * the current extension point, and converts plugin-side API objects into server-side source
 * objects. Then, inside a PreventDisposing scope, it records a metric tagged with the API version
 * and the plugin name and version, and calls an inner implementation. List results are projected
 * back through a fresh Projector before the end trace. The methods share the plugin,
 * extensionPoint and Services members of the partial class.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Search;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Editors;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Data;
using Brarovo.Framework.Common.Log;

using Brarovo.Telemetry;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
  internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
  {
    /// <summary>
    /// Returns the menu image bytes for a product group. The group is required, and it is turned
    /// into its server-side source before the PreventDisposing scope is entered, so a failed lookup
    /// throws before any metric is recorded.
    /// </summary>
    byte[] IOperationServiceInternal.TryGetProductGroupMenuImage(IProductGroup productGroup)
    {
      // This Guid only ties together the start and end trace lines of one call; it is not passed
      // to the inner method.
      Guid id = Guid.NewGuid();
      // The start trace is written before validation, so a call rejected for a null argument still
      // leaves a trace, with the id rendered empty.
      Log.Trace(string.Format("Start method TryGetProductGroupMenuImage from plugin “{0}” with argument(s) productGroup=\"{1}\" ({2})", plugin.Name, (productGroup == null) ? (Guid?)null : productGroup.Id, id));
      if (productGroup == null)
      {
            throw new ArgumentNullException("productGroup");
      }

      CashServer.Services.Data.IProductGroup productGroupSource = GetProductGroupSource(productGroup);
      // The metric, the inner call and the end trace all run inside this using block, so the
      // PreventDisposing handle is released when the block exits, including when an exception is
      // thrown.
      using (PreventDisposing())
      {   
      
        // The metric name is the method name, and its tags are the fixed "V7" string plus the
        // calling plugin's name and version; every method below repeats this shape.
        BrarovoMetrics.RecordWithTags("TryGetProductGroupMenuImage", new Dictionary<string, object>
        {
            {"ApiVersion", "V7"},
            {"Plugin.name", plugin.Name},
            {"Plugin.version", plugin.Version}
        });
        
        byte[] result = GetProductMenuImage(productGroupSource);
        // string.Format renders a byte array by its type name, not its contents, so this trace
        // shows whether an array came back but not its size.
        Log.Trace(string.Format("End method TryGetProductGroupMenuImage from plugin “{0}” with {1} ({2})", plugin.Name, result, id));
        return result;

      }
    }

    /// <summary>
    /// Takes no arguments, so there is nothing to validate; the dictionary from the inner method is
    /// returned as is, without projection.
    /// </summary>
    Dictionary<IProduct, decimal> IOperationServiceInternal.GetProductsRemainingAmounts()
    {
      Guid id = Guid.NewGuid();
      Log.Trace(string.Format("Start method GetProductsRemainingAmounts from plugin “{0}” ({1})", plugin.Name, id));

      using (PreventDisposing())
      {

        BrarovoMetrics.RecordWithTags("GetProductsRemainingAmounts", new Dictionary<string, object>
        {
            {"ApiVersion", "V7"},
            {"Plugin.name", plugin.Name},
            {"Plugin.version", plugin.Version}
        });

        Dictionary<IProduct, decimal> result = GetProductsRemainingAmounts();
        // The dictionary is formatted through ToString, so the trace shows its type rather than
        // its entries.
        Log.Trace(string.Format("End method GetProductsRemainingAmounts from plugin “{0}” with {1} ({2})", plugin.Name, result, id));
        return result;

      }
    }

    /// <summary>
    /// The product is required. It is converted to its server-side source outside the scope, and
    /// the inner method's boolean is returned unchanged.
    /// </summary>
    bool IOperationServiceInternal.IsProductSellingRestricted(IProduct product)
    {
        Guid id = Guid.NewGuid();
        Log.Trace(string.Format("Start method IsProductSellingRestricted from plugin “{0}” with argument(s) product=\"{1}\" ({2})", plugin.Name, (product == null) ? (Guid?)null : product.Id, id));
        if (product == null)
        {
            throw new ArgumentNullException("product");
        }

        CashServer.Services.Data.IProduct productSource = GetProductSource(product);

        using (PreventDisposing())
        {
          BrarovoMetrics.RecordWithTags("IsProductSellingRestricted", new Dictionary<string, object>
          {
              {"ApiVersion", "V7"},
              {"Plugin.name", plugin.Name},
              {"Plugin.version", plugin.Version}
          });

          bool result = IsProductSellingRestricted(productSource);
          Log.Trace(string.Format("End method IsProductSellingRestricted from plugin “{0}” with {1} ({2})", plugin.Name, result, id));
          return result;
        }

    }

    /// <summary>
    /// Size and price category are optional. When either is null, it is passed to the inner
    /// GetPrice as null instead of being converted; for example, GetPrice(p, null, null, t) becomes
    /// GetPrice(productSource, null, null, t). pricingTime is forwarded unchanged.
    /// </summary>
    decimal IOperationServiceInternal.GetPrice(IProduct product, IProductSize productSize, IPriceCategory priceCategory, DateTime pricingTime)
    {
        Guid id = Guid.NewGuid();
        Log.Trace(string.Format("Start method GetPrice from plugin “{0}” with argument(s) product=\"{1}\" productSize=\"{2}\" priceCategory=\"{3}\" pricingTime=\"{4}\" ({5})", plugin.Name, (product == null) ? (Guid?)null : product.Id, (productSize == null) ? (Guid?)null : productSize.Id, (priceCategory == null) ? (Guid?)null : priceCategory.Id, pricingTime, id));
        
        // There is no guard on product before this lookup, unlike productSize and priceCategory on
        // the next two lines.
        CashServer.Services.Data.IProduct productSource = GetProductSource(product);
        CashServer.Services.Data.IProductSize productSizeSource = (productSize != null) ? GetProductSizeSource(productSize) : null;
        CashServer.Services.Data.IClientPriceCategory priceCategorySource = (priceCategory != null) ? GetPriceCategorySource(priceCategory) : null;
        
        using (PreventDisposing())
        {
            BrarovoMetrics.RecordWithTags("GetPrice", new Dictionary<string, object>
            {
                {"ApiVersion", "V7"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });

            decimal result = GetPrice(productSource, productSizeSource, priceCategorySource, pricingTime);
            Log.Trace(string.Format("End method GetPrice from plugin “{0}” with {1} ({2})", plugin.Name, result, id));
            return result;
        }
    }

    /// <summary>
    /// Reads every street from Services.CommonEntities. GetActiveStreets differs only in reading
    /// Services.Streets.GetAllNotDeleted.
    /// </summary>
    IReadOnlyList<IStreet> IOperationServiceInternal.GetAllStreets()
    {
      Guid id = Guid.NewGuid();
      Log.Trace(string.Format("Start method GetAllStreets from plugin “{0}” ({1})", plugin.Name, id));
      
      using (PreventDisposing())
      {
        
        BrarovoMetrics.RecordWithTags("GetAllStreets", new Dictionary<string, object>
        {
            {"ApiVersion", "V7"},
            {"Plugin.name", plugin.Name},
            {"Plugin.version", plugin.Version}
        });

        // One Projector is created per call and shared by every element of this result.
        Projector projector = new Projector();
        // ToList forces the projection while the PreventDisposing scope is still held; a lazy
        // Select returned as is would be enumerated only after the scope had closed.
        List<IStreet> result = Services.CommonEntities.GetAllStreets().Select(delegate(CashServer.Services.Data.IStreetEntity e)
        {
          return projector.CreateFrom(e);
        }).ToList();
        // Only the item count is logged, not the streets themselves.
        Log.Trace(string.Format("End method GetAllStreets from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, id));
        return result;
      }
    }

    IReadOnlyList<IStreet> IOperationServiceInternal.GetActiveStreets()
    {
        Guid id = Guid.NewGuid();
        Log.Trace(string.Format("Start method GetActiveStreets from plugin “{0}” ({1})", plugin.Name, id));
        
        using (PreventDisposing())
        {
          BrarovoMetrics.RecordWithTags("GetActiveStreets", new Dictionary<string, object>
          {
              {"ApiVersion", "V7"},
              {"Plugin.name", plugin.Name},
              {"Plugin.version", plugin.Version}
          });

          // Same projection as GetAllStreets, applied to the non-deleted streets only.
          Projector projector = new Projector();
          List<IStreet> result = Services.Streets.GetAllNotDeleted().Select(delegate(CashServer.Services.Data.IStreetEntity e)
          {
            return projector.CreateFrom(e);
          }).ToList();
          Log.Trace(string.Format("End method GetActiveStreets from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, id));
          return result;
        }
    }

    /// <summary>
    /// Only the query is required. When cities is null, null is passed to the inner search as the
    /// city list; otherwise each city is converted in order, so two API cities become a two-element
    /// source list.
    /// </summary>
    IReadOnlyList<IStreet> IOperationServiceInternal.SearchStreets(string query, SearchType searchType, StreetFields fields, IReadOnlyList<ICity> cities)
    {
        Guid id = Guid.NewGuid();
        // The city list is logged only as a count, or the literal "null", to keep the trace short.
        Log.Trace(string.Format("Start method SearchStreets from plugin “{0}” with argument(s) query=\"{1}\" searchType=\"{2}\" fields=\"{3}\" cities within {4} items ({5})", new object[] { plugin.Name, query, searchType, fields, (cities == null) ? "null" : (object)cities.Count<ICity>(), id }));
        if (query == null)
        {
            throw new ArgumentNullException("query");
        }

        // City conversion runs before the scope is entered, so a city that cannot be resolved
        // throws before the metric is recorded.
        List<CashServer.Services.Data.ICity> citiesSource = (cities != null) ? (cities.Select<ICity, CashServer.Services.Data.ICity>(delegate(ICity o)
        {
            return GetCitySource(o);
        })).ToList<CashServer.Services.Data.ICity>() : null;
        using (PreventDisposing())
        {
            BrarovoMetrics.RecordWithTags("SearchStreets", new Dictionary<string, object>
            {
                {"ApiVersion", "V7"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });

            Projector projector = new Projector();
            // The inner SearchStreets works with server-side street entities, which are projected
            // back to API streets one by one.
            List<IStreet> result = SearchStreets(query, searchType, fields, citiesSource).Select(delegate(CashServer.Services.Data.IStreetEntity e)
            {
                return projector.CreateFrom(e);
            }).ToList();
            Log.Trace(string.Format("End method SearchStreets from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, id));
            return result;
        }
    }

    /// <summary>
    /// Both credentials and query are required. The credentials are resolved to a server user,
    /// which is passed with the search arguments to the inner SearchCustomers; the customer
    /// entities it returns are projected to API clients.
    /// </summary>
    IReadOnlyList<IClient> IOperationServiceInternal.SearchClients(ICredentials credentials, string query, SearchType searchType, ClientFields fields)
    {
        Guid id = Guid.NewGuid();
        // The credentials are deliberately absent from the start trace; only the query, search
        // type and fields are written.
        Log.Trace(string.Format("Start method SearchClients from plugin “{0}” with argument(s) query=\"{1}\" searchType=\"{2}\" fields=\"{3}\" ({4})", new object[] { plugin.Name, query, searchType, fields, id }));

        if (credentials == null)
        {
            throw new ArgumentNullException("credentials");
        }

        if (query == null)
        {
            throw new ArgumentNullException("query");
        }

        using (PreventDisposing())
        {
            BrarovoMetrics.RecordWithTags("SearchClients", new Dictionary<string, object>
            {
                {"ApiVersion", "V7"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });

            // The user is resolved inside the scope and after the metric, so a call with
            // credentials that GetUser cannot resolve is still counted in the metric.
            CashServer.Services.Data.IUser user = GetUser(credentials);
            Log.DebugFormat("Plugin “{0}” is calling SearchClients operation", plugin.Name);

            Projector projector = new Projector();
            List<IClient> result = this.SearchCustomers(user, query, searchType, fields).Select(delegate(CashServer.Services.Data.ICustomerEntity e)
            {
                return projector.CreateFrom(e);
            }).ToList();
            Log.Trace(string.Format("End method SearchClients from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, id));
            return result;
        }
    }

    /// <summary>
    /// The scale is required and is converted before the scope. The inner method's product sizes
    /// are projected one by one into API sizes.
    /// </summary>
    IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductScaleSizes(IProductScale productScale)
    {
        Guid id = Guid.NewGuid();
        Log.Trace(string.Format("Start method GetProductScaleSizes from plugin “{0}” with argument(s) productScale=\"{1}\" ({2})", plugin.Name, (productScale == null) ? (Guid?)null : productScale.Id, id));
        if (productScale == null)
        {
            throw new ArgumentNullException("productScale");
        }

        CashServer.Services.Data.IProductScale productScaleSource = GetProductScaleSource(productScale);

        using (PreventDisposing())
        {
            BrarovoMetrics.RecordWithTags("GetProductScaleSizes", new Dictionary<string, object>
            {
                {"ApiVersion", "V7"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });

            Projector projector = new Projector();
            List<IProductSize> result = this.GetProductScaleSizes(productScaleSource).Select(delegate(CashServer.Services.Data.IProductSize e)
            {
                return projector.CreateFrom(e);
            }).ToList();
            Log.Trace(string.Format("End method GetProductScaleSizes from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, id));
            return result;
        }
    }

    /// <summary>
    /// The delivery is required and is converted to its entity before the scope. Each related
    /// delivery returned by the inner method is projected to an API delivery order.
    /// </summary>
    IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetRelatedDeliveryOrders(IDeliveryOrder delivery)
    {
        Guid id = Guid.NewGuid();
        Log.Trace(string.Format("Start method GetRelatedDeliveryOrders from plugin “{0}” with argument(s) delivery=\"{1}\" ({2})", plugin.Name, (delivery == null) ? (Guid?)null : delivery.Id, id));
        if (delivery == null)
        {
            throw new ArgumentNullException("delivery");
        }

        IDeliveryOrderEntity deliverySource = GetDeliveryOrderSource(delivery);

        using (PreventDisposing())
        {
            BrarovoMetrics.RecordWithTags("GetRelatedDeliveryOrders", new Dictionary<string, object>
            {
                {"ApiVersion", "V7"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });

            Projector projector = new Projector();
            List<IDeliveryOrder> result = this.GetRelatedDeliveryOrders(deliverySource).Select(delegate(IDeliveryOrderEntity e)
            {
                // The default Maybe passes no customer to the projector, so each related order is
                // built without a customer entity supplied here.
                return projector.CreateFrom(e, default(Maybe<CashServer.Services.Data.ICustomerEntity>));
            }).ToList();
            Log.Trace(string.Format("End method GetRelatedDeliveryOrders from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, id));
            return result;
        }
    }

    /// <summary>
    /// Credentials and an edit session are required. The user resolved from the credentials is
    /// passed with the session to the inner SubmitChanges, and its result is returned without
    /// projection. Unlike CreateEditSession, this method has no extension point check.
    /// </summary>
    ISubmittedEntities IOperationServiceInternal.SubmitChanges(ICredentials credentials, IEditSession editSession)
    {
        Guid id = Guid.NewGuid();
        // The edit session appears in the trace through its string form, not by id.
        Log.Trace(string.Format("Start method SubmitChanges from plugin “{0}” with argument(s) editSession=\"{1}\" ({2})", plugin.Name, editSession, id));
        if (credentials == null)
        {
            throw new ArgumentNullException("credentials");
        }

        if (editSession == null)
        {
            throw new ArgumentNullException("editSession");
        }

        using (PreventDisposing())
        {
            BrarovoMetrics.RecordWithTags("SubmitChanges", new Dictionary<string, object>
            {
                {"ApiVersion", "V7"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });

            CashServer.Services.Data.IUser user = GetUser(credentials);
            ISubmittedEntities result = SubmitChanges(user, editSession);
            Log.Trace(string.Format("End method SubmitChanges from plugin “{0}” with {1} ({2})", plugin.Name, result, id));
            return result;

        }
    }

    /// <summary>
    /// Creates a new edit session through the inner method, after checking that the current
    /// extension point allows it.
    /// </summary>
    IEditSession IOperationServiceInternal.CreateEditSession()
    {
        Guid id = Guid.NewGuid();
        Log.Trace(string.Format("Start method CreateEditSession from plugin “{0}” ({1})", plugin.Name, id));
        // Throws only when extensionPoint is not None and shares no flag with the allowed set. For
        // example, None passes, CashServer passes, and CashServer combined with any other flag
        // passes because it keeps one allowed bit. A value holding only flags outside the set,
        // such as PrintCookingItem, is rejected. The check runs before the scope, so rejected
        // calls record no metric.
        if (this.extensionPoint != ExtensionPoints.None && (this.extensionPoint & (ExtensionPoints.CashServer | ExtensionPoints.OnPluginLoad | ExtensionPoints.AdministratorMenu | ExtensionPoints.IntegrationMenu | ExtensionPoints.VelvoBexMenu)) == ExtensionPoints.None)
        {
            throw new InvalidOperationException(string.Format("Method “CreateEditSession” cannot be called using operation service of {0} event handler.", this.extensionPoint));
        }

        using (PreventDisposing())
        {
            BrarovoMetrics.RecordWithTags("CreateEditSession", new Dictionary<string, object>
            {
                {"ApiVersion", "V7"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });

            IEditSession result = CreateEditSession();
            Log.Trace(string.Format("End method CreateEditSession from plugin “{0}” with {1} ({2})", plugin.Name, result, id));
            return result;
        }
    }

    /// <summary>
    /// Message and sender are required; the nullable timeout is forwarded unchanged to
    /// AddErrorMessageImpl. No credentials or extension point check apply. AddWarningMessage and
    /// AddNotificationMessage repeat this exact sequence and differ only in the Impl method they
    /// call.
    /// </summary>
    void IOperationServiceInternal.AddErrorMessage(string message, string sender, TimeSpan? timeout)
    {
        Guid id = Guid.NewGuid();
        Log.Trace(string.Format("Start method AddErrorMessage from plugin “{0}” with argument(s) message=\"{1}\" sender=\"{2}\" timeout=\"{3}\" ({4})", new object[] { plugin.Name, message, sender, timeout, id }));
        if (message == null)
        {
            throw new ArgumentNullException("message");
        }

        if (sender == null)
        {
            throw new ArgumentNullException("sender");
        }

        using (PreventDisposing())
        {
            BrarovoMetrics.RecordWithTags("AddErrorMessage", new Dictionary<string, object>
            {
                {"ApiVersion", "V7"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });

            // This debug line is written in addition to the start trace, so the call shows at
            // debug level without trace logging.
            Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", plugin.Name);
            AddErrorMessageImpl(message, sender, timeout);
            Log.Trace(string.Format("End method AddErrorMessage from plugin “{0}” ({1})", plugin.Name, id));
        }
    }

    /// <summary>
    /// Same validation and flow as AddErrorMessage, ending in AddWarningMessageImpl.
    /// </summary>
    void IOperationServiceInternal.AddWarningMessage(string message, string sender, TimeSpan? timeout)
    {
        Guid id = Guid.NewGuid();
        Log.Trace(string.Format("Start method AddWarningMessage from plugin “{0}” with argument(s) message=\"{1}\" sender=\"{2}\" timeout=\"{3}\" ({4})", new object[] { plugin.Name, message, sender, timeout, id }));

        if (message == null)
        {
            throw new ArgumentNullException("message");
        }

        if (sender == null)
        {
            throw new ArgumentNullException("sender");
        }

        using (PreventDisposing())
        {
            BrarovoMetrics.RecordWithTags("AddWarningMessage", new Dictionary<string, object>
            {
                {"ApiVersion", "V7"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });

            Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", plugin.Name);
            AddWarningMessageImpl(message, sender, timeout);
            Log.Trace(string.Format("End method AddWarningMessage from plugin “{0}” ({1})", plugin.Name, id));
        }
    }

    /// <summary>
    /// Same validation and flow as AddErrorMessage, ending in AddNotificationMessageImpl.
    /// </summary>
    void IOperationServiceInternal.AddNotificationMessage(string message, string sender, TimeSpan? timeout)
    {
        Guid id = Guid.NewGuid();
        Log.Trace(string.Format("Start method AddNotificationMessage from plugin “{0}” with argument(s) message=\"{1}\" sender=\"{2}\" timeout=\"{3}\" ({4})", new object[] { plugin.Name, message, sender, timeout, id }));
        if (message == null)
        {
            throw new ArgumentNullException("message");
        }

        if (sender == null)
        {
            throw new ArgumentNullException("sender");
        }

        using (PreventDisposing())
        {
            BrarovoMetrics.RecordWithTags("AddNotificationMessage", new Dictionary<string, object>
            {
                {"ApiVersion", "V7"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });

            Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", plugin.Name);
            AddNotificationMessageImpl(message, sender, timeout);
            Log.Trace(string.Format("End method AddNotificationMessage from plugin “{0}” ({1})", plugin.Name, id));
        }
    }

    /// <summary>
    /// Checks run in a fixed order: credentials, order and orderItems for null, then the extension
    /// point. Here the extension point must be None or include PrintReceiptOrder or
    /// PrintCookingItem. Only after all of these pass is the order looked up.
    /// </summary>
    void IOperationServiceInternal.PrintOrderItems(ICredentials credentials, IOrder order, IReadOnlyList<IOrderCookingItem> orderItems)
    {
        Guid id = Guid.NewGuid();
        // The order is logged by id and the items only by count, or "null" when the list is
        // missing.
        Log.Trace(string.Format("Start method PrintOrderItems from plugin “{0}” with argument(s) order=\"{1}\" orderItems within {2} items ({3})", new object[] { plugin.Name, (order == null) ? (Guid?)null : order.Id, (orderItems == null) ? "null" : (object)orderItems.Count<IOrderCookingItem>(), id }));
        if (credentials == null)
        {
            throw new ArgumentNullException("credentials");
        }

        if (order == null)
        {
            throw new ArgumentNullException("order");
        }

        if (orderItems == null)
        {
            throw new ArgumentNullException("orderItems");
        }

        if (this.extensionPoint != ExtensionPoints.None && (this.extensionPoint & (ExtensionPoints.PrintReceiptOrder | ExtensionPoints.PrintCookingItem)) == ExtensionPoints.None)
        {
            throw new InvalidOperationException(string.Format("Method “PrintOrderItems” cannot be called using operation service of {0} event handler.", this.extensionPoint));
        }

        // Only the order is converted to a server-side entity; orderItems is passed to the inner
        // PrintOrderItems as the plugin's own API objects.
        IBaseOrderEntity orderSource = GetOrderSource(order);

        using (PreventDisposing())
        {
            BrarovoMetrics.RecordWithTags("PrintOrderItems", new Dictionary<string, object>
            {
                {"ApiVersion", "V7"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });

            // As in SearchClients, the user is resolved inside the scope after the metric, and the
            // inner call receives the user, the order entity and the items together.
            CashServer.Services.Data.IUser user = GetUser(credentials);
            Log.DebugFormat("Plugin “{0}” is calling PrintOrderItems operation", plugin.Name);
            PrintOrderItems(user, orderSource, orderItems);
            Log.Trace(string.Format("End method PrintOrderItems from plugin “{0}” ({1})", plugin.Name, id));

        }
    }
  }
}
