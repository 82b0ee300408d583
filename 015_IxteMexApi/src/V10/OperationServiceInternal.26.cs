/*
 * Lets a plugin look up organization, assortment and order entities by Guid and get them back as
 * the API's own interfaces instead of server-side entities. Each TryGet method reads the entity
 * from ServiceFactory.Instance, using ServerEntities for reference data and FrontEntities for
 * orders and delivery orders. It then passes the entity to a fresh Projector, and CreateFrom
 * builds the API object that is returned. Each Get method delegates to its TryGet twin and turns a
 * null result into an EntityNotFoundException carrying the id and the API interface type. When
 * trace logging is on, each call writes a start and an end line that name the calling plugin and
 * share a random Guid tag.
 */
using System;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.Data.Extensions;
using IxteMex.Api.V10.Data;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Security;
using ITerminal = IxteMex.Api.Data.Organization.ITerminal;
using IConception = IxteMex.Api.Data.Organization.IConception;
using IPointOfSale = IxteMex.Api.Data.Organization.IPointOfSale;
using IOrderType = IxteMex.Api.Data.Organization.IOrderType;
using IProduct = IxteMex.Api.Data.Assortment.IProduct;
using IProductGroup = IxteMex.Api.Data.Assortment.IProductGroup;
using IProductCategory = IxteMex.Api.Data.Assortment.IProductCategory;
using IProductItemCategory = IxteMex.Api.Data.Assortment.IProductItemCategory;
using IProductScale = IxteMex.Api.Data.Assortment.IProductScale;
using IMeasuringUnit = IxteMex.Api.Data.Assortment.IMeasuringUnit;
using IProductSize = IxteMex.Api.Data.Assortment.IProductSize;
using IProductTag = IxteMex.Api.Data.Assortment.IProductTag;
using IProductTagGroup = IxteMex.Api.Data.Assortment.IProductTagGroup;
using ICompoundItemTemplate = IxteMex.Api.Data.Assortment.ICompoundItemTemplate;
using IRemovalType = IxteMex.Api.Data.Orders.IRemovalType;
using IOrder = IxteMex.Api.Data.Orders.IOrder;
using IDeliveryOrder = IxteMex.Api.Data.Orders.IDeliveryOrder;
using ICookingPlaceType = IxteMex.Api.Data.Orders.ICookingPlaceType;
using IPriceCategory = IxteMex.Api.Data.Orders.IPriceCategory;
using IDiscountType = IxteMex.Api.Data.Orders.IDiscountType;
using IDiscountCard = IxteMex.Api.Data.Orders.IDiscountCard;

namespace IxteMex.Api.V10 {
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {

        /// <summary>
        /// This is the template the other TryGet methods below repeat. The method throws nothing
        /// itself for an unknown id: whatever CreateFrom returns, including null, goes straight
        /// back to the caller, and only GetTerminalById turns null into an error.
        /// </summary>
        public ITerminal TryGetTerminalById(Guid id) {
            // The level is read once and kept in a local, so the start and end lines of one call
            // are either both written or both skipped, even if logging settings change during the
            // call.
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A new Guid string tags both trace lines of one call, so overlapping calls from
            // different plugins can be paired in the log. With tracing off the prefix stays empty
            // and no Guid is created.
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                // The message is only built inside the check, so the interpolation, including
                // reading plugin.Name, costs nothing when tracing is off.
                Log.Trace($"Start method TryGetTerminalById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            // The server interface is written with global:: and its full namespace because the
            // using aliases above bind ITerminal and the other short names to the API interfaces.
            // The generic argument selects which kind of server entity is fetched for this id.
            var terminal = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.ITerminal>(id);
            // A new Projector is created per call, so the methods share no projection state. It
            // converts the server terminal into the API ITerminal returned below.
            var result = new Projector().CreateFrom(terminal);
            if (traceEnabled) {
                // The result is printed through string interpolation, which calls its ToString; a
                // null result prints as empty text, so a miss shows up as an end line with nothing
                // after "with".
                Log.Trace($"End method TryGetTerminalById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        /// <summary>
        /// EntityNotFoundException gets the id and typeof(ITerminal), the API alias rather than the
        /// server entity type, so the error names what the caller asked for. Whenever
        /// TryGetTerminalById yields null, this method throws instead of returning.
        /// </summary>
        public ITerminal GetTerminalById(Guid id) {
            return TryGetTerminalById(id) ?? throw new EntityNotFoundException(id, typeof(ITerminal));
        }

        /// <summary>
        /// Same flow as TryGetTerminalById: it reads a server conception from ServerEntities and
        /// projects it to the API IConception, tracing under its own method name.
        /// </summary>
        public IConception TryGetConceptionById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetConceptionById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            // As with the other reference data, the conception is fetched through ServerEntities,
            // not FrontEntities.
            var conception = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.IConception>(id);
            var result = new Projector().CreateFrom(conception);
            if (traceEnabled) {
                Log.Trace($"End method TryGetConceptionById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        /// <summary>
        /// It throws with typeof(IConception) when the projection is null and otherwise returns it
        /// unchanged.
        /// </summary>
        public IConception GetConceptionById(Guid id) {
            return TryGetConceptionById(id) ?? throw new EntityNotFoundException(id, typeof(IConception));
        }

        /// <summary>
        /// It fetches a server point of sale and returns its API projection, or whatever null
        /// CreateFrom gives back.
        /// </summary>
        public IPointOfSale TryGetPointOfSaleById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetPointOfSaleById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            var pointOfSale = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.IPointOfSale>(id);
            var result = new Projector().CreateFrom(pointOfSale);
            if (traceEnabled) {
                Log.Trace($"End method TryGetPointOfSaleById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        /// <summary>
        /// It throws only on a null projection, tagging the error with the API IPointOfSale type.
        /// </summary>
        public IPointOfSale GetPointOfSaleById(Guid id) {
            return TryGetPointOfSaleById(id) ?? throw new EntityNotFoundException(id, typeof(IPointOfSale));
        }

        /// <summary>
        /// The order type is reference data, so it comes from ServerEntities, although its API
        /// alias lives in the Organization namespace.
        /// </summary>
        public IOrderType TryGetOrderTypeById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetOrderTypeById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            // The server IOrderType is requested by its full name to keep it apart from the
            // IOrderType alias used for the return type.
            var orderType = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.IOrderType>(id);
            var result = new Projector().CreateFrom(orderType);
            if (traceEnabled) {
                Log.Trace($"End method TryGetOrderTypeById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        public IOrderType GetOrderTypeById(Guid id) {
            return TryGetOrderTypeById(id) ?? throw new EntityNotFoundException(id, typeof(IOrderType));
        }

        /// <summary>
        /// Product lookup follows the same trace, fetch and project steps as TryGetTerminalById.
        /// </summary>
        public IProduct TryGetProductById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetProductById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            // The product is read from ServerEntities as the server IProduct and then projected to
            // the API IProduct from the Assortment namespace.
            var product = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.IProduct>(id);
            var result = new Projector().CreateFrom(product);
            if (traceEnabled) {
                Log.Trace($"End method TryGetProductById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        /// <summary>
        /// It throws EntityNotFoundException with typeof(IProduct) when TryGetProductById yields
        /// null.
        /// </summary>
        public IProduct GetProductById(Guid id) {
            return TryGetProductById(id) ?? throw new EntityNotFoundException(id, typeof(IProduct));
        }

        /// <summary>
        /// Product groups use the same pattern, with ServerEntities as the source.
        /// </summary>
        public IProductGroup TryGetProductGroupById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetProductGroupById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            var productGroup = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.IProductGroup>(id);
            var result = new Projector().CreateFrom(productGroup);
            if (traceEnabled) {
                Log.Trace($"End method TryGetProductGroupById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        /// <summary>
        /// A null projection from TryGetProductGroupById becomes an exception tagged with
        /// IProductGroup.
        /// </summary>
        public IProductGroup GetProductGroupById(Guid id) {
            return TryGetProductGroupById(id) ?? throw new EntityNotFoundException(id, typeof(IProductGroup));
        }

        /// <summary>
        /// Product categories are fetched from ServerEntities and projected to the API
        /// IProductCategory.
        /// </summary>
        public IProductCategory TryGetProductCategoryById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetProductCategoryById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            var productCategory = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.IProductCategory>(id);
            var result = new Projector().CreateFrom(productCategory);
            if (traceEnabled) {
                Log.Trace($"End method TryGetProductCategoryById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        public IProductCategory GetProductCategoryById(Guid id) {
            return TryGetProductCategoryById(id) ?? throw new EntityNotFoundException(id, typeof(IProductCategory));
        }

        /// <summary>
        /// Product item categories are a separate entity kind from product categories, with their
        /// own server interface and their own CreateFrom call.
        /// </summary>
        public IProductItemCategory TryGetProductItemCategoryById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetProductItemCategoryById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            var productItemCategory = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.IProductItemCategory>(id);
            var result = new Projector().CreateFrom(productItemCategory);
            if (traceEnabled) {
                Log.Trace($"End method TryGetProductItemCategoryById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        /// <summary>
        /// It throws with typeof(IProductItemCategory), not IProductCategory, so the error tells
        /// the two kinds apart.
        /// </summary>
        public IProductItemCategory GetProductItemCategoryById(Guid id) {
            return TryGetProductItemCategoryById(id) ?? throw new EntityNotFoundException(id, typeof(IProductItemCategory));
        }

        /// <summary>
        /// Product scales follow the same ServerEntities-then-Projector flow.
        /// </summary>
        public IProductScale TryGetProductScaleById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetProductScaleById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            var productScale = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.IProductScale>(id);
            var result = new Projector().CreateFrom(productScale);
            if (traceEnabled) {
                Log.Trace($"End method TryGetProductScaleById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        public IProductScale GetProductScaleById(Guid id) {
            return TryGetProductScaleById(id) ?? throw new EntityNotFoundException(id, typeof(IProductScale));
        }

        /// <summary>
        /// Measuring units follow the same ServerEntities-then-Projector flow.
        /// </summary>
        public IMeasuringUnit TryGetMeasuringUnitById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetMeasuringUnitById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            var measuringUnit = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.IMeasuringUnit>(id);
            var result = new Projector().CreateFrom(measuringUnit);
            if (traceEnabled) {
                Log.Trace($"End method TryGetMeasuringUnitById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        public IMeasuringUnit GetMeasuringUnitById(Guid id) {
            return TryGetMeasuringUnitById(id) ?? throw new EntityNotFoundException(id, typeof(IMeasuringUnit));
        }

        /// <summary>
        /// Product sizes follow the same flow; the trace lines carry this method's name so they can
        /// be told apart from the scale lookup.
        /// </summary>
        public IProductSize TryGetProductSizeById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetProductSizeById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            var productSize = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.IProductSize>(id);
            var result = new Projector().CreateFrom(productSize);
            if (traceEnabled) {
                Log.Trace($"End method TryGetProductSizeById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        public IProductSize GetProductSizeById(Guid id) {
            return TryGetProductSizeById(id) ?? throw new EntityNotFoundException(id, typeof(IProductSize));
        }

        /// <summary>
        /// Product tags are fetched as the server IProductTag and projected.
        /// </summary>
        public IProductTag TryGetProductTagById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetProductTagById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            var productTag = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.IProductTag>(id);
            var result = new Projector().CreateFrom(productTag);
            if (traceEnabled) {
                Log.Trace($"End method TryGetProductTagById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        public IProductTag GetProductTagById(Guid id) {
            return TryGetProductTagById(id) ?? throw new EntityNotFoundException(id, typeof(IProductTag));
        }

        /// <summary>
        /// Product tag groups are a separate entity kind from tags, read through their own server
        /// interface.
        /// </summary>
        public IProductTagGroup TryGetProductTagGroupById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetProductTagGroupById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            var productTagGroup = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.IProductTagGroup>(id);
            var result = new Projector().CreateFrom(productTagGroup);
            if (traceEnabled) {
                Log.Trace($"End method TryGetProductTagGroupById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        public IProductTagGroup GetProductTagGroupById(Guid id) {
            return TryGetProductTagGroupById(id) ?? throw new EntityNotFoundException(id, typeof(IProductTagGroup));
        }

        /// <summary>
        /// The API name and the server entity differ here: a compound item template is backed by a
        /// server modifier schema.
        /// </summary>
        public ICompoundItemTemplate TryGetCompoundItemTemplateById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetCompoundItemTemplateById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            // The id is looked up as an IModifierSchema, so it must be a modifier schema id;
            // CreateFrom maps that schema to ICompoundItemTemplate.
            var modifierSchema = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.IModifierSchema>(id);
            var result = new Projector().CreateFrom(modifierSchema);
            if (traceEnabled) {
                Log.Trace($"End method TryGetCompoundItemTemplateById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        /// <summary>
        /// The exception names ICompoundItemTemplate, the API type the caller asked for, even
        /// though the lookup was for a modifier schema.
        /// </summary>
        public ICompoundItemTemplate GetCompoundItemTemplateById(Guid id) {
            return TryGetCompoundItemTemplateById(id) ?? throw new EntityNotFoundException(id, typeof(ICompoundItemTemplate));
        }

        /// <summary>
        /// Removal types are reference data read from ServerEntities; the alias points at the API
        /// Orders namespace.
        /// </summary>
        public IRemovalType TryGetRemovalTypeById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetRemovalTypeById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            var removalType = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.IRemovalType>(id);
            var result = new Projector().CreateFrom(removalType);
            if (traceEnabled) {
                Log.Trace($"End method TryGetRemovalTypeById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        public IRemovalType GetRemovalTypeById(Guid id) {
            return TryGetRemovalTypeById(id) ?? throw new EntityNotFoundException(id, typeof(IRemovalType));
        }

        /// <summary>
        /// Orders differ from the lookups above: they come from FrontEntities instead of
        /// ServerEntities.
        /// </summary>
        public IOrder TryGetOrderById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetOrderById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            // The entity is requested through the base order interface IBaseOrderEntity, from the
            // Orders sub-namespace of the server data, and not through a specific order kind.
            var order = ServiceFactory.Instance.FrontEntities.TryGet<global::Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(id);
            var result = new Projector().CreateFrom(order);
            if (traceEnabled) {
                Log.Trace($"End method TryGetOrderById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        /// <summary>
        /// It throws with typeof(IOrder) when TryGetOrderById yields null, so the FrontEntities
        /// lookup applies here too.
        /// </summary>
        public IOrder GetOrderById(Guid id) {
            return TryGetOrderById(id) ?? throw new EntityNotFoundException(id, typeof(IOrder));
        }

        /// <summary>
        /// Delivery orders also come from FrontEntities, and their projection takes an extra
        /// argument.
        /// </summary>
        public IDeliveryOrder TryGetDeliveryOrderById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetDeliveryOrderById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            // The server type is IDeliveryOrderEntity from the Deliveries sub-namespace, requested
            // by its full name.
            var deliveryOrder = ServiceFactory.Instance.FrontEntities.TryGet<global::Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(id);
            // This CreateFrom overload takes a second parameter, a Maybe of a server customer
            // entity. The method passes default(Maybe<ICustomerEntity>) and looks up no customer
            // itself, so whatever the projection does with a customer relies on that default
            // value.
            var result = new Projector().CreateFrom(deliveryOrder, default(Maybe<global::Brarovo.CashServer.Services.Data.ICustomerEntity>));
            if (traceEnabled) {
                Log.Trace($"End method TryGetDeliveryOrderById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        /// <summary>
        /// Because it calls TryGetDeliveryOrderById, the FrontEntities lookup and the default
        /// customer argument also apply here; a null projection throws with typeof(IDeliveryOrder).
        /// </summary>
        public IDeliveryOrder GetDeliveryOrderById(Guid id) {
            return TryGetDeliveryOrderById(id) ?? throw new EntityNotFoundException(id, typeof(IDeliveryOrder));
        }

        /// <summary>
        /// Cooking place types are read from ServerEntities even though their API alias comes from
        /// the Orders namespace.
        /// </summary>
        public ICookingPlaceType TryGetCookingPlaceTypeById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetCookingPlaceTypeById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            var cookingPlaceType = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.ICookingPlaceType>(id);
            var result = new Projector().CreateFrom(cookingPlaceType);
            if (traceEnabled) {
                Log.Trace($"End method TryGetCookingPlaceTypeById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        /// <summary>
        /// It throws with typeof(ICookingPlaceType) on a null projection.
        /// </summary>
        public ICookingPlaceType GetCookingPlaceTypeById(Guid id) {
            return TryGetCookingPlaceTypeById(id) ?? throw new EntityNotFoundException(id, typeof(ICookingPlaceType));
        }

        /// <summary>
        /// The API price category is backed by a different server entity name, much like the
        /// compound item template.
        /// </summary>
        public IPriceCategory TryGetPriceCategoryById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetPriceCategoryById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            // The id is looked up as a server IClientPriceCategory, and CreateFrom maps that
            // client price category to the API IPriceCategory.
            var clientPriceCategory = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.IClientPriceCategory>(id);
            var result = new Projector().CreateFrom(clientPriceCategory);
            if (traceEnabled) {
                Log.Trace($"End method TryGetPriceCategoryById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        /// <summary>
        /// The exception carries the API IPriceCategory type, not the client price category type
        /// actually fetched.
        /// </summary>
        public IPriceCategory GetPriceCategoryById(Guid id) {
            return TryGetPriceCategoryById(id) ?? throw new EntityNotFoundException(id, typeof(IPriceCategory));
        }

        /// <summary>
        /// Discount types are fetched through a server base interface rather than a specific
        /// discount kind.
        /// </summary>
        public IDiscountType TryGetDiscountTypeById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetDiscountTypeById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            // Requesting IBaseDiscountType means the lookup is by the base discount type
            // interface; the projection to IDiscountType starts from that base entity.
            var discountType = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.IBaseDiscountType>(id);
            var result = new Projector().CreateFrom(discountType);
            if (traceEnabled) {
                Log.Trace($"End method TryGetDiscountTypeById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        /// <summary>
        /// It throws with typeof(IDiscountType) when TryGetDiscountTypeById yields null.
        /// </summary>
        public IDiscountType GetDiscountTypeById(Guid id) {
            return TryGetDiscountTypeById(id) ?? throw new EntityNotFoundException(id, typeof(IDiscountType));
        }

        /// <summary>
        /// Discount cards follow the ServerEntities-then-Projector flow of the other reference
        /// lookups.
        /// </summary>
        public IDiscountCard TryGetDiscountCardById(Guid id) {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var prefix = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled) {
                Log.Trace($"Start method TryGetDiscountCardById from plugin “{plugin.Name}” with id=\"{id}\" ({prefix})");
            }
            // The server IDiscountCard is named with global:: and its full namespace to keep it
            // apart from the API IDiscountCard alias declared above.
            var discountCard = ServiceFactory.Instance.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.IDiscountCard>(id);
            var result = new Projector().CreateFrom(discountCard);
            if (traceEnabled) {
                Log.Trace($"End method TryGetDiscountCardById from plugin “{plugin.Name}” with {result} ({prefix})");
            }
            return result;
        }

        /// <summary>
        /// Like every Get method in this class, it adds nothing beyond the null check: tracing and
        /// fetching all happen inside TryGetDiscountCardById.
        /// </summary>
        public IDiscountCard GetDiscountCardById(Guid id) {
            return TryGetDiscountCardById(id) ?? throw new EntityNotFoundException(id, typeof(IDiscountCard));
        }
    }
}
