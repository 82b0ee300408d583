/*
 * Exposes the server's reference data (assortment, cooking place types, price categories,
 * discounts, product stocks, delivery cancel causes, regions and cities) to plugins as read-only
 * lists of API types from the assembly bound to the extern alias. Every method takes the same
 * path: it reads all entities of one host type through ServiceFactory.Instance, maps each one with
 * a new Projector, collects the results into a list and returns it. When Trace logging is on, a
 * start line and an end line frame the call. Both lines carry the calling plugin's name and one
 * GUID, and the end line adds the item count. Apart from the plugin field and the service factory,
 * the methods share no state, and none of them relies on another having run first.
 */
extern alias IxteMexApiV10Preview1;
using log4net;
using log4net.Core;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns product groups; the other methods in this part follow the same steps, so the
        /// comments below on logging, projection and materializing apply to each of them.
        /// </summary>
        IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductGroup> IOperationServiceInternal.GetProductGroups()
        {
            // Checked once at the start so that, with Trace off, no GUID is created and no message
            // is interpolated; both log lines test this same flag.
            var log = Log.Logger.IsEnabledFor(Level.Trace);
            // The GUID pairs this call's start and end lines when several plugins call at once;
            // with logging off it stays empty and is never written.
            var guid = log ? Guid.NewGuid().ToString() : string.Empty;
            if (log) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetProductGroups)} from plugin “{plugin.Name}” ({guid})");
            // Each call creates its own Projector, and every entity in this call goes through that
            // one instance.
            var projector = new Projector();
            // ToList runs the whole projection before the end line, so result.Count is known
            // there; if reading or mapping throws, the exception leaves the method before the end
            // trace, so the log shows a start line with no matching end.
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>().Select(e => projector.CreateFrom(e)).ToList();
            // With no entities returned, this logs "with 0 items" and the method returns an empty
            // list rather than null.
            if (log) Log.Trace($"End method {nameof(IOperationServiceInternal.GetProductGroups)} from plugin “{plugin.Name}” with {result.Count} items ({guid})");
            return result;
        }

        /// <summary>
        /// Reads host IProductCategory entities and maps each one to the API product category type.
        /// </summary>
        IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductCategory> IOperationServiceInternal.GetProductCategories()
        {
            var log = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = log ? Guid.NewGuid().ToString() : string.Empty;
            if (log) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetProductCategories)} from plugin “{plugin.Name}” ({guid})");
            var projector = new Projector();
            // The overload of projector.CreateFrom is chosen at compile time from the element
            // type, here IProductCategory, so changing the generic argument changes which mapping
            // runs.
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductCategory>().Select(e => projector.CreateFrom(e)).ToList();
            if (log) Log.Trace($"End method {nameof(IOperationServiceInternal.GetProductCategories)} from plugin “{plugin.Name}” with {result.Count} items ({guid})");
            return result;
        }

        /// <summary>
        /// Reads host IProductItemCategory entities and returns them as API product item
        /// categories.
        /// </summary>
        IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductItemCategory> IOperationServiceInternal.GetProductItemCategories()
        {
            var log = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = log ? Guid.NewGuid().ToString() : string.Empty;
            if (log) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetProductItemCategories)} from plugin “{plugin.Name}” ({guid})");
            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductItemCategory>().Select(e => projector.CreateFrom(e)).ToList();
            if (log) Log.Trace($"End method {nameof(IOperationServiceInternal.GetProductItemCategories)} from plugin “{plugin.Name}” with {result.Count} items ({guid})");
            return result;
        }

        /// <summary>
        /// Reads host IProductScale entities and returns them as API product scales, one list item
        /// per entity.
        /// </summary>
        IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductScale> IOperationServiceInternal.GetProductScales()
        {
            var log = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = log ? Guid.NewGuid().ToString() : string.Empty;
            if (log) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetProductScales)} from plugin “{plugin.Name}” ({guid})");
            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductScale>().Select(e => projector.CreateFrom(e)).ToList();
            if (log) Log.Trace($"End method {nameof(IOperationServiceInternal.GetProductScales)} from plugin “{plugin.Name}” with {result.Count} items ({guid})");
            return result;
        }

        /// <summary>
        /// Reads host IMeasuringUnit entities and returns them as API measuring units.
        /// </summary>
        IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IMeasuringUnit> IOperationServiceInternal.GetMeasuringUnits()
        {
            var log = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = log ? Guid.NewGuid().ToString() : string.Empty;
            if (log) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetMeasuringUnits)} from plugin “{plugin.Name}” ({guid})");
            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMeasuringUnit>().Select(e => projector.CreateFrom(e)).ToList();
            if (log) Log.Trace($"End method {nameof(IOperationServiceInternal.GetMeasuringUnits)} from plugin “{plugin.Name}” with {result.Count} items ({guid})");
            return result;
        }

        /// <summary>
        /// Reads host IProductSize entities and returns them as API product sizes.
        /// </summary>
        IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize> IOperationServiceInternal.GetProductSizes()
        {
            var log = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = log ? Guid.NewGuid().ToString() : string.Empty;
            if (log) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetProductSizes)} from plugin “{plugin.Name}” ({guid})");
            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductSize>().Select(e => projector.CreateFrom(e)).ToList();
            if (log) Log.Trace($"End method {nameof(IOperationServiceInternal.GetProductSizes)} from plugin “{plugin.Name}” with {result.Count} items ({guid})");
            return result;
        }

        /// <summary>
        /// Reads host IProductTag entities and returns them as API product tags.
        /// </summary>
        IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTag> IOperationServiceInternal.GetProductTags()
        {
            var log = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = log ? Guid.NewGuid().ToString() : string.Empty;
            if (log) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetProductTags)} from plugin “{plugin.Name}” ({guid})");
            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductTag>().Select(e => projector.CreateFrom(e)).ToList();
            if (log) Log.Trace($"End method {nameof(IOperationServiceInternal.GetProductTags)} from plugin “{plugin.Name}” with {result.Count} items ({guid})");
            return result;
        }

        /// <summary>
        /// Reads host IProductTagGroup entities and returns them as API product tag groups.
        /// </summary>
        IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTagGroup> IOperationServiceInternal.GetProductTagGroups()
        {
            var log = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = log ? Guid.NewGuid().ToString() : string.Empty;
            if (log) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetProductTagGroups)} from plugin “{plugin.Name}” ({guid})");
            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductTagGroup>().Select(e => projector.CreateFrom(e)).ToList();
            if (log) Log.Trace($"End method {nameof(IOperationServiceInternal.GetProductTagGroups)} from plugin “{plugin.Name}” with {result.Count} items ({guid})");
            return result;
        }

        /// <summary>
        /// The API name and the host type differ here: compound item templates are built from host
        /// IModifierSchema entities, one template per schema.
        /// </summary>
        IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ICompoundItemTemplate> IOperationServiceInternal.GetCompoundItemTemplates()
        {
            var log = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = log ? Guid.NewGuid().ToString() : string.Empty;
            if (log) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetCompoundItemTemplates)} from plugin “{plugin.Name}” ({guid})");
            var projector = new Projector();
            // The mapping comes from the Projector overload that takes an IModifierSchema, so a
            // change to how templates look belongs in that overload, not here.
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IModifierSchema>().Select(e => projector.CreateFrom(e)).ToList();
            if (log) Log.Trace($"End method {nameof(IOperationServiceInternal.GetCompoundItemTemplates)} from plugin “{plugin.Name}” with {result.Count} items ({guid})");
            return result;
        }

        /// <summary>
        /// Reads host ICookingPlaceType entities and returns them in the API's Orders namespace as
        /// cooking place types.
        /// </summary>
        IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.ICookingPlaceType> IOperationServiceInternal.GetCookingPlaceTypes()
        {
            var log = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = log ? Guid.NewGuid().ToString() : string.Empty;
            if (log) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetCookingPlaceTypes)} from plugin “{plugin.Name}” ({guid})");
            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICookingPlaceType>().Select(e => projector.CreateFrom(e)).ToList();
            if (log) Log.Trace($"End method {nameof(IOperationServiceInternal.GetCookingPlaceTypes)} from plugin “{plugin.Name}” with {result.Count} items ({guid})");
            return result;
        }

        /// <summary>
        /// Price categories come from the host's IClientPriceCategory entities, so the API name
        /// drops the client prefix.
        /// </summary>
        IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IPriceCategory> IOperationServiceInternal.GetPriceCategories()
        {
            var log = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = log ? Guid.NewGuid().ToString() : string.Empty;
            if (log) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetPriceCategories)} from plugin “{plugin.Name}” ({guid})");
            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IClientPriceCategory>().Select(e => projector.CreateFrom(e)).ToList();
            if (log) Log.Trace($"End method {nameof(IOperationServiceInternal.GetPriceCategories)} from plugin “{plugin.Name}” with {result.Count} items ({guid})");
            return result;
        }

        /// <summary>
        /// Discount types are read through the host's IBaseDiscountType interface.
        /// </summary>
        IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountType> IOperationServiceInternal.GetDiscountTypes()
        {
            var log = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = log ? Guid.NewGuid().ToString() : string.Empty;
            if (log) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetDiscountTypes)} from plugin “{plugin.Name}” ({guid})");
            var projector = new Projector();
            // Because the query is typed as IBaseDiscountType, each entity goes to the CreateFrom
            // overload for that base interface, whatever concrete type it has.
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IBaseDiscountType>().Select(e => projector.CreateFrom(e)).ToList();
            if (log) Log.Trace($"End method {nameof(IOperationServiceInternal.GetDiscountTypes)} from plugin “{plugin.Name}” with {result.Count} items ({guid})");
            return result;
        }

        /// <summary>
        /// Reads host IDiscountCard entities and returns them as API discount cards.
        /// </summary>
        IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountCard> IOperationServiceInternal.GetDiscountCards()
        {
            var log = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = log ? Guid.NewGuid().ToString() : string.Empty;
            if (log) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetDiscountCards)} from plugin “{plugin.Name}” ({guid})");
            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDiscountCard>().Select(e => projector.CreateFrom(e)).ToList();
            if (log) Log.Trace($"End method {nameof(IOperationServiceInternal.GetDiscountCards)} from plugin “{plugin.Name}” with {result.Count} items ({guid})");
            return result;
        }

        /// <summary>
        /// Unlike the other methods, this one reads from FrontEntities rather than ServerEntities.
        /// </summary>
        IReadOnlyList<IProductStocksList> IOperationServiceInternal.GetProductStocksLists()
        {
            var log = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = log ? Guid.NewGuid().ToString() : string.Empty;
            if (log) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetProductStocksLists)} from plugin “{plugin.Name}” ({guid})");
            var projector = new Projector();
            // GetAll is called here instead of GetAllNotDeleted, so no not-deleted filter is
            // requested at this call; each IProductStocksContainer becomes one stocks list in the
            // result.
            var result = ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>().Select(e => projector.CreateFrom(e)).ToList();
            if (log) Log.Trace($"End method {nameof(IOperationServiceInternal.GetProductStocksLists)} from plugin “{plugin.Name}” with {result.Count} items ({guid})");
            return result;
        }

        /// <summary>
        /// Reads host IDeliveryCancelCause entities and returns them as API delivery cancel causes.
        /// </summary>
        IReadOnlyList<IDeliveryCancelCause> IOperationServiceInternal.GetDeliveryCancelCauses()
        {
            var log = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = log ? Guid.NewGuid().ToString() : string.Empty;
            if (log) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetDeliveryCancelCauses)} from plugin “{plugin.Name}” ({guid})");
            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>().Select(e => projector.CreateFrom(e)).ToList();
            if (log) Log.Trace($"End method {nameof(IOperationServiceInternal.GetDeliveryCancelCauses)} from plugin “{plugin.Name}” with {result.Count} items ({guid})");
            return result;
        }

        /// <summary>
        /// Reads host IRegion entities and returns them as API regions.
        /// </summary>
        IReadOnlyList<IRegion> IOperationServiceInternal.GetRegions()
        {
            var log = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = log ? Guid.NewGuid().ToString() : string.Empty;
            if (log) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetRegions)} from plugin “{plugin.Name}” ({guid})");
            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRegion>().Select(e => projector.CreateFrom(e)).ToList();
            if (log) Log.Trace($"End method {nameof(IOperationServiceInternal.GetRegions)} from plugin “{plugin.Name}” with {result.Count} items ({guid})");
            return result;
        }
        /// <summary>
        /// Reads host ICity entities and returns them as API cities; the list is not filtered or
        /// grouped by region here.
        /// </summary>
        IReadOnlyList<ICity> IOperationServiceInternal.GetCities()
        {
            var log = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = log ? Guid.NewGuid().ToString() : string.Empty;
            if (log) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetCities)} from plugin “{plugin.Name}” ({guid})");
            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICity>().Select(e => projector.CreateFrom(e)).ToList();
            if (log) Log.Trace($"End method {nameof(IOperationServiceInternal.GetCities)} from plugin “{plugin.Name}” with {result.Count} items ({guid})");
            return result;
        }
    }
}
