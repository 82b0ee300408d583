extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Security;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Clients;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Core.Futures;
using Brarovo.Framework.Security.Authorization.Membership;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Print;
using IxteMexApiV8::IxteMex.Api.Data.Search;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Editors;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Localization;
using Brarovo.Data.Services.Exchange;
using ICity = IxteMexApiV8::IxteMex.Api.Data.Brd.ICity;
using IModifierSchema = Brarovo.CashServer.Services.Data.IModifierSchema;
using IProductGroup = IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductGroup;
using Brarovo.Data.Services;
using Store = Brarovo.Data.Store;
using Brarovo.Framework.Core.Data.Queries;
using Brarovo.Data.Services.Core;
using Brarovo.Framework.Core;
using Brarovo.Data.Services.Exchange.Braratro.Material;
using Brarovo.Data.Services.Exchange.Braratro.Material.Convert;
using IxteMex.Api.V8.Data;
using Brarovo.Data.Services.Exchange.Braratro.Client;
using IProductSize = IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductSize;
using IProduct = IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct;
using IProductScale = IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductScale;
using System.Runtime.CompilerServices;
using Brarovo.Data.Services.Exchange.Braratro.Client.Convert;
using Brarovo.Data.Services.Exchange.Braratro.OrderHistory;
using Brarovo.Data.Services.Exchange.Braratro.OrderHistory.Response;
using System.Xml.Serialization;
using Brarovo.CashServer.Services.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using Brarovo.Framework.Localization;
using Brarovo.Framework.Security.Authorization;
using IStreet = IxteMexApiV8::IxteMex.Api.Data.Brd.IStreet;
using Brarovo.Data.Services.Exchange.Braratro.Client.DTO;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using Brarovo.Data.Services.Cloud.Data;
using Brarovo.Framework.BusinessLogic.Registration;
using Brarovo.Framework.Core.Resources;
using Brarovo.Telemetry;
// ReSharper disable InconsistentNaming
// ReSharper disable MemberCanBePrivate.Local

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    #pragma warning disable 612
    sealed partial class OperationServiceInternal: DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// This flag mask is matched by bitwise AND in EnsureAllowedExtensionPoint. The number is
        /// cast directly, so any change to ExtensionPoints member values changes which handlers may
        /// create edit sessions.
        /// </summary>
        private const ExtensionPoints EditSessionExtensionPoints = (ExtensionPoints)2031;
        /// <summary>
        /// This flag mask is checked before PrintOrderItems and PrintBillCheque run, using the same
        /// AND rule as EditSessionExtensionPoints.
        /// </summary>
        private const ExtensionPoints PrintExtensionPoints = (ExtensionPoints)32;

        /// <summary>
        /// Tags each metric with API version V8 and the calling plugin's name and version. Every
        /// public operation calls this inside its PreventDisposing scope, after argument checks, so
        /// calls rejected by validation are not counted.
        /// </summary>
        private void RecordApiCall(string methodName)
        {
            BrarovoMetrics.RecordWithTags(methodName, new Dictionary<string, object>
            {
                { "ApiVersion", "V8" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
        }

        private void EnsureAllowedExtensionPoint(ExtensionPoints allowedExtensionPoints, string methodName)
        {
            // An extension point of zero allows every method. Otherwise the call is refused only
            // when its mask shares no bit with the current handler's extension point, so one
            // shared flag is enough.
            if (extensionPoint != 0 && (extensionPoint & allowedExtensionPoints) == 0)
                throw new InvalidOperationException(string.Format("Method “{0}” cannot be called using operation service of {1} event handler.", methodName, extensionPoint));
        }

        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetCommonGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            if (compoundItemTemplate == null)
                throw new ArgumentNullException(nameof(compoundItemTemplate));

            // Sources are resolved before entering the PreventDisposing scope. A failing lookup
            // throws before any telemetry is recorded.
            var modifierSchema = GetCompoundItemTemplateSource(compoundItemTemplate);
            // A null price category stays null and is passed on instead of being rejected. Group
            // modifiers receive it in projection as well as in the lookup.
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing())
            {
                RecordApiCall("GetCommonGroupModifiers");
                // Each call creates a new Projector, so no projection state is shared between
                // calls.
                var projector = new Projector();
                // ToList runs the whole projection inside the PreventDisposing scope. A deferred
                // query would otherwise be enumerated by the caller after the scope has ended.
                return GetCommonGroupModifiers(modifierSchema, priceCategorySource)
                    .Select(binding => projector.CreateFrom(binding, priceCategorySource))
                    .ToList<IGroupModifier>();
            }
        }
    
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSplittableSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            if (compoundItemTemplate == null)
                throw new ArgumentNullException(nameof(compoundItemTemplate));

            var modifierSchema = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing())
            {
                RecordApiCall("GetSplittableSimpleModifiers");
                var projector = new Projector();
                // Simple modifiers are projected without the price category. It is used only to
                // select them.
                return GetSplittableSimpleModifiers(modifierSchema, priceCategorySource)
                    .Select(binding => projector.CreateFrom(binding))
                    .ToList<ISimpleModifier>();
            }
        }
        
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetSplittableGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            if (compoundItemTemplate == null)
                throw new ArgumentNullException(nameof(compoundItemTemplate));

            var modifierSchema = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing())
            {
                RecordApiCall("GetSplittableGroupModifiers");
                var projector = new Projector();
                return GetSplittableGroupModifiers(modifierSchema, priceCategorySource)
                    .Select(binding => projector.CreateFrom(binding, priceCategorySource))
                    .ToList<IGroupModifier>();
            }
        }
    
#if REPEAT_OF_OperationServiceInternal_GetHierarchicalMenu // a repeat: OperationServiceInternal.GetHierarchicalMenu is built in OperationServiceInternal.ProductsAndHierarchicalMenu.cs
        IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects.HierarchicalMenu IOperationServiceInternal.GetHierarchicalMenu()
        {
            using (PreventDisposing())
            {
                RecordApiCall("GetHierarchicalMenu");
                return GetHierarchicalMenu();
            }
        }
#endif
    
        IReadOnlyList<IQuickMenuPage> IOperationServiceInternal.GetQuickMenu(IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection, DayOfWeek dayOfWeek)
        {
            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));

            // The section is resolved to its source before the scope, as with the other argument
            // lookups.
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            using (PreventDisposing())
            {
                RecordApiCall("GetQuickMenu");
                return GetQuickMenu(restaurantSectionSource, dayOfWeek);
            }
        }
    
        byte[] IOperationServiceInternal.TryGetProductMenuImage(IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            // The product is resolved before the scope. Whatever GetProductMenuImage returns is
            // passed to the plugin unchanged.
            var productSource = GetProductSource(product);
            using (PreventDisposing())
            {
                RecordApiCall("TryGetProductMenuImage");
                return GetProductMenuImage(productSource);
            }
        }
        
        byte[] IOperationServiceInternal.TryGetProductGroupMenuImage(IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));

            // The group source is passed to the same GetProductMenuImage helper used for products.
            var productGroupSource = GetProductGroupSource(productGroup);
            using (PreventDisposing())
            {
                RecordApiCall("TryGetProductGroupMenuImage");
                return GetProductMenuImage(productGroupSource);
            }
        }

#if REPEAT_OF_OperationServiceInternal_GetStopListProductsRemainingAmounts // a repeat: OperationServiceInternal.GetStopListProductsRemainingAmounts is built in OperationServiceInternal.StopListAndStreets.cs
        /// <summary>
        /// The dictionary is returned as produced by the helper and keyed by product and size.
        /// </summary>
        Dictionary<ProductAndSize, decimal> IOperationServiceInternal.GetStopListProductsRemainingAmounts()
        {
            using (PreventDisposing())
            {
                RecordApiCall("GetStopListProductsRemainingAmounts");
                return GetStopListProductsRemainingAmounts();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_ClearStopList // a repeat: OperationServiceInternal.ClearStopList is built in OperationServiceInternal.StopListAndStreets.cs
        void IOperationServiceInternal.ClearStopList(ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            using (PreventDisposing())
            {
                RecordApiCall("ClearStopList");
                // The user is resolved from credentials inside the scope, after telemetry is
                // recorded.
                ClearStopList(GetUser(credentials));
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_RemoveProductFromStopList // a repeat: OperationServiceInternal.RemoveProductFromStopList is built in OperationServiceInternal.StopListAndStreets.cs
        void IOperationServiceInternal.RemoveProductFromStopList(IProduct product, IProductSize productSize, ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            var productSource = GetProductSource(product);
            // A null size is allowed and passed on as null. Only credentials and product are
            // required.
            var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
            using (PreventDisposing())
            {
                RecordApiCall("RemoveProductFromStopList");
                RemoveProductFromStopList(GetUser(credentials), productSource, productSizeSource);
            }
        }
#endif
        
#if REPEAT_OF_OperationServiceInternal_SetStopListProductRemainingAmount // a repeat: OperationServiceInternal.SetStopListProductRemainingAmount is built in OperationServiceInternal.StopListAndStreets.cs
        void IOperationServiceInternal.SetStopListProductRemainingAmount(IProduct product, IProductSize productSize, decimal amount,
            ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            var productSource = GetProductSource(product);
            var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
            using (PreventDisposing())
            {
                RecordApiCall("SetStopListProductRemainingAmount");
                SetStopListProductRemainingAmount(GetUser(credentials), productSource, productSizeSource, amount);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddProductToStopList // a repeat: OperationServiceInternal.AddProductToStopList is built in OperationServiceInternal.StopListAndStreets.cs
        void IOperationServiceInternal.AddProductToStopList(IProduct product, IProductSize productSize, ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            var productSource = GetProductSource(product);
            var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
            using (PreventDisposing())
            {
                RecordApiCall("AddProductToStopList");
                AddProductToStopList(GetUser(credentials), productSource, productSizeSource);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_IsStopListProductSellingRestricted // a repeat: OperationServiceInternal.IsStopListProductSellingRestricted is built in OperationServiceInternal.StopListAndStreets.cs
        /// <summary>
        /// A null size is passed on as null. Only the product is required.
        /// </summary>
        bool IOperationServiceInternal.IsStopListProductSellingRestricted(IProduct product, IProductSize productSize)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            var productSource = GetProductSource(product);
            var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
            using (PreventDisposing())
            {
                RecordApiCall("IsStopListProductSellingRestricted");
                return IsStopListProductSellingRestricted(productSource, productSizeSource);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetPrice // a repeat: OperationServiceInternal.GetPrice is built in OperationServiceInternal.StopListAndStreets.cs
        decimal IOperationServiceInternal.GetPrice(IProduct product, IProductSize productSize, IPriceCategory priceCategory, DateTime pricingTime)
        {
            // The product is resolved without a preceding null check, unlike the other product
            // methods. Size and price category may be null and are passed on as null.
            var productSource = GetProductSource(product);
            var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing())
            {
                RecordApiCall("GetPrice");
                return GetPrice(productSource, productSizeSource, priceCategorySource, pricingTime);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetAllStreets // a repeat: OperationServiceInternal.GetAllStreets is built in OperationServiceInternal.StopListAndStreets.cs
        IReadOnlyList<IStreet> IOperationServiceInternal.GetAllStreets()
        {
            using (PreventDisposing())
            {
                RecordApiCall("GetAllStreets");
                var projector = new Projector();
                // This returns every street known to CommonEntities. GetActiveStreets below uses
                // GetAllNotDeleted instead.
                return Services.CommonEntities.GetAllStreets()
                    .Select(street => projector.CreateFrom(street))
                    .ToList<IStreet>();
            }
        }
#endif
        
#if REPEAT_OF_OperationServiceInternal_GetActiveStreets // a repeat: OperationServiceInternal.GetActiveStreets is built in OperationServiceInternal.StopListAndStreets.cs
        IReadOnlyList<IStreet> IOperationServiceInternal.GetActiveStreets()
        {
            using (PreventDisposing())
            {
                RecordApiCall("GetActiveStreets");
                var projector = new Projector();
                // Only streets that are not deleted are returned here.
                return Services.Streets.GetAllNotDeleted()
                    .Select(street => projector.CreateFrom(street))
                    .ToList<IStreet>();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_SearchStreets // a repeat: OperationServiceInternal.SearchStreets is built in OperationServiceInternal.StopListAndStreets.cs
        IReadOnlyList<IStreet> IOperationServiceInternal.SearchStreets(string query, IxteMexApiV8::IxteMex.Api.Data.Search.SearchType searchType, StreetFields fields, IReadOnlyList<ICity> cities)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            // A null city list stays null rather than becoming an empty list, so the search
            // receives null to tell "no filter" from "no cities".
            var citySources = cities != null ? cities.Select(city => GetCitySource(city)).ToList() : null;
            using (PreventDisposing())
            {
                RecordApiCall("SearchStreets");
                var projector = new Projector();
                return SearchStreets(query, searchType, fields, citySources)
                    .Select(street => projector.CreateFrom(street))
                    .ToList<IStreet>();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_SearchClients // a repeat: OperationServiceInternal.SearchClients is built in OperationServiceInternal.StopListAndStreets.cs
        IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Brd.IClient> IOperationServiceInternal.SearchClients(string query, ICredentials credentials, IxteMexApiV8::IxteMex.Api.Data.Search.SearchType searchType, ClientFields fields)
        {
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            using (PreventDisposing())
            {
                RecordApiCall("SearchClients");
                // The user is resolved after RecordApiCall. A call with credentials that GetUser
                // rejects is still counted.
                var user = GetUser(credentials);
                // The debug entry comes after user resolution, so rejected credentials leave no
                // debug line.
                Log.DebugFormat("Plugin “{0}” is calling SearchClients operation", plugin.Name);
                var projector = new Projector();
                return SearchCustomers(user, query, searchType, fields)
                    .Select(customer => projector.CreateFrom(customer))
                    .ToList<IxteMexApiV8::IxteMex.Api.Data.Brd.IClient>();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetProductScaleSizes // a repeat: OperationServiceInternal.GetProductScaleSizes is built in OperationServiceInternal.StopListAndStreets.cs
        IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductScaleSizes(IProductScale productScale)
        {
            if (productScale == null)
                throw new ArgumentNullException(nameof(productScale));

            var productScaleSource = GetProductScaleSource(productScale);
            using (PreventDisposing())
            {
                RecordApiCall("GetProductScaleSizes");
                var projector = new Projector();
                return GetProductScaleSizes(productScaleSource)
                    .Select(size => projector.CreateFrom(size))
                    .ToList<IProductSize>();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetRelatedDeliveryOrders // a repeat: OperationServiceInternal.GetRelatedDeliveryOrders is built in OperationServiceInternal.EditSessionsAndBills.cs
        IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetRelatedDeliveryOrders(IDeliveryOrder delivery)
        {
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));

            var deliverySource = GetDeliveryOrderSource(delivery);
            using (PreventDisposing())
            {
                RecordApiCall("GetRelatedDeliveryOrders");
                var projector = new Projector();
                // No customer is given to the projection. Related orders are projected with an
                // empty Maybe regardless of the source delivery's customer.
                return GetRelatedDeliveryOrders(deliverySource)
                    .Select(relatedDelivery => projector.CreateFrom(relatedDelivery, default(Maybe<ICustomerEntity>)))
                    .ToList<IDeliveryOrder>();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_SubmitChanges // a repeat: OperationServiceInternal.SubmitChanges is built in OperationServiceInternal.EditSessionsAndBills.cs
        ISubmittedEntities IOperationServiceInternal.SubmitChanges(IEditSession editSession, ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (editSession == null)
                throw new ArgumentNullException(nameof(editSession));

            using (PreventDisposing())
            {
                RecordApiCall("SubmitChanges");
                // The user is resolved inside the scope, after RecordApiCall. The credential and
                // session null checks above run first, with credentials checked before the
                // session.
                var user = GetUser(credentials);
                return SubmitChanges(user, editSession);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CreateEditSession // a repeat: OperationServiceInternal.CreateEditSession is built in OperationServiceInternal.EditSessionsAndBills.cs
        IEditSession IOperationServiceInternal.CreateEditSession()
        {
            // The extension-point check runs before the PreventDisposing scope and before
            // RecordApiCall. A refused call therefore throws InvalidOperationException and records
            // no telemetry.
            EnsureAllowedExtensionPoint(EditSessionExtensionPoints, "CreateEditSession");
            using (PreventDisposing())
            {
                RecordApiCall("CreateEditSession");
                return CreateEditSession();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddErrorMessage // a repeat: OperationServiceInternal.AddErrorMessage is built in OperationServiceInternal.EditSessionsAndBills.cs
        void IOperationServiceInternal.AddErrorMessage(string message, string sender, TimeSpan? timeout)
        {
            // Message and sender are required, and a null timeout is passed on as null.
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));

            using (PreventDisposing())
            {
                RecordApiCall("AddErrorMessage");
                Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", plugin.Name);
                AddErrorMessageImpl(message, sender, timeout);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddWarningMessage // a repeat: OperationServiceInternal.AddWarningMessage is built in OperationServiceInternal.EditSessionsAndBills.cs
        void IOperationServiceInternal.AddWarningMessage(string message, string sender, TimeSpan? timeout)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));

            using (PreventDisposing())
            {
                RecordApiCall("AddWarningMessage");
                Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", plugin.Name);
                AddWarningMessageImpl(message, sender, timeout);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddNotificationMessage // a repeat: OperationServiceInternal.AddNotificationMessage is built in OperationServiceInternal.EditSessionsAndBills.cs
        void IOperationServiceInternal.AddNotificationMessage(string message, string sender, TimeSpan? timeout)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));

            using (PreventDisposing())
            {
                RecordApiCall("AddNotificationMessage");
                Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", plugin.Name);
                AddNotificationMessageImpl(message, sender, timeout);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_PrintOrderItems // a repeat: OperationServiceInternal.PrintOrderItems is built in OperationServiceInternal.EditSessionsAndBills.cs
        void IOperationServiceInternal.PrintOrderItems(IOrder order, IReadOnlyList<IOrderCookingItem> orderItems, ICredentials credentials)
        {
            // Credentials, order and item list must all be non-null. The items themselves are
            // passed through without per-item checks.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (orderItems == null)
                throw new ArgumentNullException(nameof(orderItems));
            // This check runs after the null checks. A null argument reports ArgumentNullException
            // even from a disallowed handler.
            EnsureAllowedExtensionPoint(PrintExtensionPoints, "PrintOrderItems");

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                RecordApiCall("PrintOrderItems");
                var user = GetUser(credentials);
                // The debug log is written after RecordApiCall and user resolution, so it appears
                // only once credentials are accepted.
                Log.DebugFormat("Plugin “{0}” is calling PrintOrderItems operation", plugin.Name);
                PrintOrderItems(user, orderSource, orderItems);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_PrintBillCheque // a repeat: OperationServiceInternal.PrintBillCheque is built in OperationServiceInternal.EditSessionsAndBills.cs
        void IOperationServiceInternal.PrintBillCheque(IOrder order, ICredentials credentials, PrinterSelectionMode printerSelectionMode)
        {
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            // As in PrintOrderItems, null arguments are rejected before the extension-point check,
            // and both checks run before the order source is resolved.
            EnsureAllowedExtensionPoint(PrintExtensionPoints, "PrintBillCheque");

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                RecordApiCall("PrintBillCheque");
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBillCheque operation", plugin.Name);
                PrintBillCheque(user, orderSource, printerSelectionMode);
            }
        }
#endif
    }
    #pragma warning restore 612
}
