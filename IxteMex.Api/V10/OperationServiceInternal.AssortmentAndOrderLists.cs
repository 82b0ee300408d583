/*
 * Gives a plugin the cash server's reference lists (order types, assortment dictionaries, price
 * and discount data, stock lists and delivery cancel causes) as read-only lists of API objects.
 * Each method reads entities from a store on ServiceFactory.Instance, maps each entity through a
 * fresh Projector, and copies the mapped items into a List before returning it. Most methods read
 * ServerEntities.GetAllNotDeleted. GetDeletedOrderTypes instead filters ServerEntities.GetAll down
 * to deleted rows, and GetProductStocksLists reads FrontEntities.GetAll with no deleted filter.
 * When trace logging is on, a per-call GUID pairs the start and end trace messages, and the end
 * message gives the item count. The methods share only the plugin field, read for its name, and
 * the ServiceFactory.Instance singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.V10.Data;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common.Log;
using CashServerData = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns the order types that are not marked deleted. It is the counterpart of
        /// GetDeletedOrderTypes, which reads the same entity type but keeps only deleted rows.
        /// </summary>
        IReadOnlyList<IOrderType> IOperationServiceInternal.GetOrderTypes()
        {
            // The trace level is checked once and the result reused. With tracing off, no GUID is
            // created and neither message string is built, so the method only runs the query.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The same GUID goes into the start and end messages, so overlapping calls from
            // different plugins can be paired in the log. With tracing off, the value is never
            // written anywhere.
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace("Start method GetOrderTypes from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
            // A new Projector is created for each call, so no projector instance is shared between
            // methods or between concurrent calls. The CreateFrom overload is chosen by the static
            // type of the entity, here CashServerData.IOrderType.
            var projector = new Projector();
            // ToList runs the query at once. The count in the end trace is therefore final, and
            // the caller gets a fixed list rather than a query that is evaluated again on each
            // enumeration. An empty store yields an empty list, and the trace then reports 0
            // items.
            var result = (from dataEntity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IOrderType>()
                          select projector.CreateFrom(dataEntity)).ToList();

            if (isTraceEnabled)
            {
                // With 12 order types the message reads "… with 12 items (…)", followed by the
                // same GUID as the start message.
                Log.Trace(string.Format("End method GetOrderTypes from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
            }

            // The List is returned through the IReadOnlyList interface, so callers see it as
            // read-only.
            return result;
        }

        /// <summary>
        /// Reads every order type through GetAll, including deleted ones, and keeps only those
        /// whose Deleted flag is true. With five order types of which two are deleted, the result
        /// holds those two.
        /// </summary>
        IReadOnlyList<IOrderType> IOperationServiceInternal.GetDeletedOrderTypes()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace("Start method GetDeletedOrderTypes from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
            var projector = new Projector();
            // The filter runs before projection, so only deleted entities are passed to
            // CreateFrom.
            var result = (from dataEntity in ServiceFactory.Instance.ServerEntities.GetAll<CashServerData.IOrderType>()
                          where dataEntity.Deleted
                          select projector.CreateFrom(dataEntity)).ToList();

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetDeletedOrderTypes from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
            }

            return result;
        }

        /// <summary>
        /// Returns the product groups not marked deleted, each mapped by the Projector overload for
        /// CashServerData.IProductGroup.
        /// </summary>
        IReadOnlyList<IProductGroup> IOperationServiceInternal.GetProductGroups()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace("Start method GetProductGroups from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
            var projector = new Projector();
            // The element type read from the store decides which CreateFrom overload runs, and so
            // which API type the list holds.
            var result = (from dataEntity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IProductGroup>()
                          select projector.CreateFrom(dataEntity)).ToList();

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetProductGroups from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
            }

            return result;
        }

        /// <summary>
        /// Returns the product categories not marked deleted, following the same trace, project and
        /// copy steps as GetOrderTypes.
        /// </summary>
        IReadOnlyList<IProductCategory> IOperationServiceInternal.GetProductCategories()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace("Start method GetProductCategories from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
            var projector = new Projector();
            // Each not-deleted CashServerData.IProductCategory becomes one IProductCategory item,
            // so the list length equals the number of such entities.
            var result = (from dataEntity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IProductCategory>()
                          select projector.CreateFrom(dataEntity)).ToList();

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetProductCategories from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
            }

            return result;
        }

        /// <summary>
        /// Returns the product item categories not marked deleted, mapped from
        /// CashServerData.IProductItemCategory.
        /// </summary>
        IReadOnlyList<IProductItemCategory> IOperationServiceInternal.GetProductItemCategories()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace("Start method GetProductItemCategories from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
            var projector = new Projector();
            var result = (from dataEntity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IProductItemCategory>()
                          select projector.CreateFrom(dataEntity)).ToList();

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetProductItemCategories from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
            }

            return result;
        }

        /// <summary>
        /// Returns the product scales not marked deleted, mapped from CashServerData.IProductScale.
        /// </summary>
        IReadOnlyList<IProductScale> IOperationServiceInternal.GetProductScales()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace("Start method GetProductScales from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
            var projector = new Projector();
            // The list is materialized before the end trace, so the logged count matches what is
            // returned.
            var result = (from dataEntity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IProductScale>()
                          select projector.CreateFrom(dataEntity)).ToList();

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetProductScales from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
            }

            return result;
        }

        /// <summary>
        /// Returns the measuring units not marked deleted, mapped from
        /// CashServerData.IMeasuringUnit.
        /// </summary>
        IReadOnlyList<IMeasuringUnit> IOperationServiceInternal.GetMeasuringUnits()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace("Start method GetMeasuringUnits from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
            var projector = new Projector();
            var result = (from dataEntity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IMeasuringUnit>()
                          select projector.CreateFrom(dataEntity)).ToList();

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetMeasuringUnits from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
            }

            return result;
        }

        /// <summary>
        /// Returns the product sizes not marked deleted, mapped from CashServerData.IProductSize.
        /// </summary>
        IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductSizes()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace("Start method GetProductSizes from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
            var projector = new Projector();
            var result = (from dataEntity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IProductSize>()
                          select projector.CreateFrom(dataEntity)).ToList();

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetProductSizes from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
            }

            return result;
        }

        /// <summary>
        /// Returns the product tags not marked deleted, mapped from CashServerData.IProductTag.
        /// </summary>
        IReadOnlyList<IProductTag> IOperationServiceInternal.GetProductTags()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace("Start method GetProductTags from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
            var projector = new Projector();
            var result = (from dataEntity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IProductTag>()
                          select projector.CreateFrom(dataEntity)).ToList();

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetProductTags from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
            }

            return result;
        }

        /// <summary>
        /// Returns the product tag groups not marked deleted, mapped from
        /// CashServerData.IProductTagGroup. Tags are returned separately by GetProductTags.
        /// </summary>
        IReadOnlyList<IProductTagGroup> IOperationServiceInternal.GetProductTagGroups()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace("Start method GetProductTagGroups from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
            var projector = new Projector();
            var result = (from dataEntity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IProductTagGroup>()
                          select projector.CreateFrom(dataEntity)).ToList();

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetProductTagGroups from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
            }

            return result;
        }

        /// <summary>
        /// The result type and the stored type differ here: compound item templates are built from
        /// CashServerData.IModifierSchema entities. Changing the entity type in the query changes
        /// which CreateFrom overload produces the items.
        /// </summary>
        IReadOnlyList<ICompoundItemTemplate> IOperationServiceInternal.GetCompoundItemTemplates()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace("Start method GetCompoundItemTemplates from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
            var projector = new Projector();
            // Each not-deleted modifier schema yields exactly one ICompoundItemTemplate.
            var result = (from dataEntity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IModifierSchema>()
                          select projector.CreateFrom(dataEntity)).ToList();

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetCompoundItemTemplates from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
            }

            return result;
        }

        /// <summary>
        /// Returns the cooking place types not marked deleted, mapped from
        /// CashServerData.ICookingPlaceType.
        /// </summary>
        IReadOnlyList<ICookingPlaceType> IOperationServiceInternal.GetCookingPlaceTypes()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace("Start method GetCookingPlaceTypes from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
            var projector = new Projector();
            var result = (from dataEntity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.ICookingPlaceType>()
                          select projector.CreateFrom(dataEntity)).ToList();

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetCookingPlaceTypes from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
            }

            return result;
        }

        /// <summary>
        /// Price categories come from CashServerData.IClientPriceCategory entities, so the stored
        /// type differs from the IPriceCategory items returned.
        /// </summary>
        IReadOnlyList<IPriceCategory> IOperationServiceInternal.GetPriceCategories()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace("Start method GetPriceCategories from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
            var projector = new Projector();
            // Only entities not marked deleted are projected. A category that has been deleted is
            // absent from the list, not returned with a flag.
            var result = (from dataEntity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IClientPriceCategory>()
                          select projector.CreateFrom(dataEntity)).ToList();

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetPriceCategories from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
            }

            return result;
        }

        /// <summary>
        /// Discount types are read as CashServerData.IBaseDiscountType and projected into
        /// IDiscountType items, so the query's type argument decides which discount entities are
        /// included.
        /// </summary>
        IReadOnlyList<IDiscountType> IOperationServiceInternal.GetDiscountTypes()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace("Start method GetDiscountTypes from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
            var projector = new Projector();
            var result = (from dataEntity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IBaseDiscountType>()
                          select projector.CreateFrom(dataEntity)).ToList();

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetDiscountTypes from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
            }

            return result;
        }

        /// <summary>
        /// Returns the discount cards not marked deleted, mapped from CashServerData.IDiscountCard.
        /// </summary>
        IReadOnlyList<IDiscountCard> IOperationServiceInternal.GetDiscountCards()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace("Start method GetDiscountCards from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
            var projector = new Projector();
            var result = (from dataEntity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IDiscountCard>()
                          select projector.CreateFrom(dataEntity)).ToList();

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetDiscountCards from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
            }

            return result;
        }

        /// <summary>
        /// This is the only method here that reads FrontEntities instead of ServerEntities. It uses
        /// GetAll with no deleted filter, so every IProductStocksContainer held in that store is
        /// projected.
        /// </summary>
        IReadOnlyList<IProductStocksList> IOperationServiceInternal.GetProductStocksLists()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace("Start method GetProductStocksLists from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
            var projector = new Projector();
            // Each stocks container becomes one IProductStocksList item. An empty front store
            // yields an empty list, and the trace reports 0 items.
            var result = (from dataEntity in ServiceFactory.Instance.FrontEntities.GetAll<CashServerData.ProductStocks.IProductStocksContainer>()
                          select projector.CreateFrom(dataEntity)).ToList();

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetProductStocksLists from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
            }

            return result;
        }

        /// <summary>
        /// Returns the delivery cancel causes not marked deleted, mapped from
        /// CashServerData.IDeliveryCancelCause.
        /// </summary>
        IReadOnlyList<IDeliveryCancelCause> IOperationServiceInternal.GetDeliveryCancelCauses()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace("Start method GetDeliveryCancelCauses from plugin “" + plugin.Name + "” (" + traceId + ")");
            }
            var projector = new Projector();
            // The list is copied before the end trace and the return, so later changes to the
            // store are not seen in the returned list.
            var result = (from dataEntity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IDeliveryCancelCause>()
                          select projector.CreateFrom(dataEntity)).ToList();

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetDeliveryCancelCauses from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceId));
            }

            return result;
        }
    }
}
