/*
 * Gives plugins the cash server's reference lists: order types, assortment dictionaries, cooking
 * place types, price categories, discount types and cards, product stock lists and delivery cancel
 * causes. Each method checks once whether trace logging is on, writes a start line tagged with a
 * new GUID, reads entities from ServiceFactory.Instance, converts each with a Projector created
 * for that call, and copies the results into a list with ToList. It then writes an end line with
 * the item count and the same GUID, and returns the list. Calls share no state beyond the plugin
 * field used in trace text, the Log logger and the service factory.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common.Log;
using log4net;
using IxteMex.Api.V10Preview2.Data;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Explicit interface implementation, so it can only be called through an
        /// IOperationServiceInternal reference. The return type comes from the V10 alias, and the
        /// source entities come from the cash server's own data interfaces. It returns whatever
        /// GetAllNotDeleted yields for IOrderType, converted one by one. With no such entities it
        /// returns an empty list and the end trace reports 0 items.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Organization.IOrderType> IOperationServiceInternal.GetOrderTypes()
        {
            // The level is read once and reused for both trace lines, so a start line is never
            // left without its end line because the level changed mid-call. Only an exception can
            // leave a start line unmatched.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The GUID pairs this call's start and end lines when calls from several plugins
            // interleave in the log. It is only generated when tracing is on, so the disabled path
            // does no GUID work. The empty string is never written anywhere.
            var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                // The plugin name tells which plugin issued the call, and the GUID marks the line
                // for matching with the end line below.
                Log.Trace("Start method GetOrderTypes from plugin “" + plugin.Name + "” (" + traceGuid + ")");
            }
            // A single projector converts every element of this call. A new one is made for each
            // call, so nothing it holds carries over between calls or methods.
            var projector = new Projector();
            // ToList enumerates the source immediately. This fixes the snapshot that result.Count
            // reports and that the caller receives, and List<T> satisfies the IReadOnlyList<T>
            // return type. If the query or any CreateFrom call throws, the exception propagates
            // and the end trace is not written.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IOrderType>().Select(e =>
            {
                return projector.CreateFrom(e);
            }).ToList();
            if (isTraceEnabled)
            {
                // The count is taken from the materialized list, so the log shows exactly how many
                // items the plugin received.
                Log.Trace(string.Format("End method GetOrderTypes from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceGuid));
            }
            return result;
        }

        /// <summary>
        /// Unlike GetOrderTypes, this reads every IOrderType through GetAll and keeps only those
        /// whose Deleted flag is true. For example, if GetAll yields three order types and one has
        /// Deleted set, the result holds one item and the end trace reads "with 1 items".
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Organization.IOrderType> IOperationServiceInternal.GetDeletedOrderTypes()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace("Start method GetDeletedOrderTypes from plugin “" + plugin.Name + "” (" + traceGuid + ")");
            }
            var projector = new Projector();
            // The filter runs before projection, so the projector only ever sees entities with
            // Deleted set.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IOrderType>().Where(e => e.Deleted).Select(e =>
            {
                return projector.CreateFrom(e);
            }).ToList();
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetDeletedOrderTypes from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceGuid));
            }
            return result;
        }

        /// <summary>
        /// Returns the IProductGroup entities from GetAllNotDeleted, each converted to the V10
        /// assortment type, following the same trace and projection steps as GetOrderTypes.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductGroup> IOperationServiceInternal.GetProductGroups()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace("Start method GetProductGroups from plugin “" + plugin.Name + "” (" + traceGuid + ")");
            }
            var projector = new Projector();
            // Same single-pass conversion as above; each source entity yields exactly one
            // projected item, in the order the source yields them.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>().Select(e =>
            {
                return projector.CreateFrom(e);
            }).ToList();
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetProductGroups from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceGuid));
            }
            return result;
        }

        /// <summary>
        /// Returns product categories from GetAllNotDeleted over IProductCategory, converted one to
        /// one. An empty source gives an empty list.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductCategory> IOperationServiceInternal.GetProductCategories()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace("Start method GetProductCategories from plugin “" + plugin.Name + "” (" + traceGuid + ")");
            }
            var projector = new Projector();
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductCategory>().Select(e =>
            {
                return projector.CreateFrom(e);
            }).ToList();
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetProductCategories from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceGuid));
            }
            return result;
        }

        /// <summary>
        /// Returns product item categories from GetAllNotDeleted over IProductItemCategory. The
        /// source type and the V10 return type are matched by the CreateFrom overload chosen for
        /// IProductItemCategory.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductItemCategory> IOperationServiceInternal.GetProductItemCategories()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace("Start method GetProductItemCategories from plugin “" + plugin.Name + "” (" + traceGuid + ")");
            }
            var projector = new Projector();
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductItemCategory>().Select(e =>
            {
                return projector.CreateFrom(e);
            }).ToList();
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetProductItemCategories from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceGuid));
            }
            return result;
        }

        /// <summary>
        /// Returns product scales from GetAllNotDeleted over IProductScale, one projected item per
        /// entity.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductScale> IOperationServiceInternal.GetProductScales()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace("Start method GetProductScales from plugin “" + plugin.Name + "” (" + traceGuid + ")");
            }
            var projector = new Projector();
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductScale>().Select(e =>
            {
                return projector.CreateFrom(e);
            }).ToList();
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetProductScales from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceGuid));
            }
            return result;
        }

        /// <summary>
        /// Returns measuring units from GetAllNotDeleted over IMeasuringUnit, converted with the
        /// per-call projector.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Assortment.IMeasuringUnit> IOperationServiceInternal.GetMeasuringUnits()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace("Start method GetMeasuringUnits from plugin “" + plugin.Name + "” (" + traceGuid + ")");
            }
            var projector = new Projector();
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMeasuringUnit>().Select(e =>
            {
                return projector.CreateFrom(e);
            }).ToList();
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetMeasuringUnits from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceGuid));
            }
            return result;
        }

        /// <summary>
        /// Returns product sizes from GetAllNotDeleted over IProductSize, following the same start
        /// trace, projection, ToList and end trace sequence.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductSize> IOperationServiceInternal.GetProductSizes()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace("Start method GetProductSizes from plugin “" + plugin.Name + "” (" + traceGuid + ")");
            }
            var projector = new Projector();
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductSize>().Select(e =>
            {
                return projector.CreateFrom(e);
            }).ToList();
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetProductSizes from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceGuid));
            }
            return result;
        }

        /// <summary>
        /// Returns product tags from GetAllNotDeleted over IProductTag, one projected item per
        /// entity.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductTag> IOperationServiceInternal.GetProductTags()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace("Start method GetProductTags from plugin “" + plugin.Name + "” (" + traceGuid + ")");
            }
            var projector = new Projector();
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductTag>().Select(e =>
            {
                return projector.CreateFrom(e);
            }).ToList();
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetProductTags from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceGuid));
            }
            return result;
        }

        /// <summary>
        /// Returns product tag groups from GetAllNotDeleted over IProductTagGroup, converted with
        /// the per-call projector.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductTagGroup> IOperationServiceInternal.GetProductTagGroups()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace("Start method GetProductTagGroups from plugin “" + plugin.Name + "” (" + traceGuid + ")");
            }
            var projector = new Projector();
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductTagGroup>().Select(e =>
            {
                return projector.CreateFrom(e);
            }).ToList();
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetProductTagGroups from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceGuid));
            }
            return result;
        }

        /// <summary>
        /// The API type here is ICompoundItemTemplate, but the entities read come from
        /// IModifierSchema. The method name therefore does not match the server type that is
        /// queried.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Assortment.ICompoundItemTemplate> IOperationServiceInternal.GetCompoundItemTemplates()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace("Start method GetCompoundItemTemplates from plugin “" + plugin.Name + "” (" + traceGuid + ")");
            }
            var projector = new Projector();
            // CreateFrom is resolved for IModifierSchema here. The projected object must satisfy
            // ICompoundItemTemplate for the list to match the declared return type.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IModifierSchema>().Select(e =>
            {
                return projector.CreateFrom(e);
            }).ToList();
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetCompoundItemTemplates from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceGuid));
            }
            return result;
        }

        /// <summary>
        /// Returns cooking place types from GetAllNotDeleted over ICookingPlaceType. The API type
        /// belongs to the V10 Orders namespace rather than Assortment.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Orders.ICookingPlaceType> IOperationServiceInternal.GetCookingPlaceTypes()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace("Start method GetCookingPlaceTypes from plugin “" + plugin.Name + "” (" + traceGuid + ")");
            }
            var projector = new Projector();
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICookingPlaceType>().Select(e =>
            {
                return projector.CreateFrom(e);
            }).ToList();
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetCookingPlaceTypes from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceGuid));
            }
            return result;
        }

        /// <summary>
        /// The API exposes IPriceCategory, while the query reads IClientPriceCategory entities.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Orders.IPriceCategory> IOperationServiceInternal.GetPriceCategories()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace("Start method GetPriceCategories from plugin “" + plugin.Name + "” (" + traceGuid + ")");
            }
            var projector = new Projector();
            // Each IClientPriceCategory entity becomes one IPriceCategory through the CreateFrom
            // overload for that source type.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IClientPriceCategory>().Select(e =>
            {
                return projector.CreateFrom(e);
            }).ToList();
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetPriceCategories from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceGuid));
            }
            return result;
        }

        /// <summary>
        /// The query reads IBaseDiscountType entities, and each one is projected into the API's
        /// IDiscountType.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Orders.IDiscountType> IOperationServiceInternal.GetDiscountTypes()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace("Start method GetDiscountTypes from plugin “" + plugin.Name + "” (" + traceGuid + ")");
            }
            var projector = new Projector();
            // Only the base discount type interface is requested from GetAllNotDeleted, and the
            // projection turns each result into IDiscountType.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IBaseDiscountType>().Select(e =>
            {
                return projector.CreateFrom(e);
            }).ToList();
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetDiscountTypes from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceGuid));
            }
            return result;
        }

        /// <summary>
        /// Returns discount cards from GetAllNotDeleted over IDiscountCard, converted one to one
        /// with the same trace pairing.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Orders.IDiscountCard> IOperationServiceInternal.GetDiscountCards()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace("Start method GetDiscountCards from plugin “" + plugin.Name + "” (" + traceGuid + ")");
            }
            var projector = new Projector();
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDiscountCard>().Select(e =>
            {
                return projector.CreateFrom(e);
            }).ToList();
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetDiscountCards from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceGuid));
            }
            return result;
        }

        /// <summary>
        /// This method reads from FrontEntities instead of ServerEntities. It uses GetAll with no
        /// Deleted filter, so the result contains whatever that source holds for
        /// IProductStocksContainer.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.ProductStocks.IProductStocksList> IOperationServiceInternal.GetProductStocksLists()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace("Start method GetProductStocksLists from plugin “" + plugin.Name + "” (" + traceGuid + ")");
            }
            var projector = new Projector();
            // Each IProductStocksContainer becomes one IProductStocksList. The list length equals
            // the container count reported in the end trace.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>().Select(e =>
            {
                return projector.CreateFrom(e);
            }).ToList();
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetProductStocksLists from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceGuid));
            }
            return result;
        }

        /// <summary>
        /// Returns delivery cancel causes from GetAllNotDeleted over IDeliveryCancelCause. The API
        /// type comes from the V10 Brd namespace.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Brd.IDeliveryCancelCause> IOperationServiceInternal.GetDeliveryCancelCauses()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace("Start method GetDeliveryCancelCauses from plugin “" + plugin.Name + "” (" + traceGuid + ")");
            }
            var projector = new Projector();
            // Same conversion as the other lookups. The projector is local to this call and is
            // released when the method returns.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>().Select(e =>
            {
                return projector.CreateFrom(e);
            }).ToList();
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method GetDeliveryCancelCauses from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceGuid));
            }
            // The caller receives the list typed as IReadOnlyList, so it is not offered methods
            // that add or remove items.
            return result;
        }
    }
}
