/*
 * Looks up API entities by Guid and turns each server-side record into its API interface. For
 * every entity kind there is a Try method and a Get method. The Try method logs entry, reads the
 * record from one of three stores on the ServiceFactory.Instance singleton (ServerEntities,
 * FrontEntities or CommonEntities), projects it through a fresh Data.Projector, logs the result
 * and returns it. The Get method calls the Try method and throws EntityNotFoundException when that
 * yields null. No method here keeps state between calls. The two extern aliases let two API
 * assemblies with overlapping namespace names be used side by side.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;

using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;


namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    sealed internal partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {



        #region IOperationServiceInternal implementation
        
         
        /// <summary>
        /// Reads the scale record from ServerEntities and returns whatever the projector gives
        /// back, null included, so a caller of any Try method here must handle null itself.
        /// </summary>
        public IProductScale TryGetProductScaleById( Guid id )
        {
             // The Guid is concatenated with its default ToString format, so entry and exit traces
             // for one call can be matched by id.
             Log.Trace( "Start method TryGetProductScaleById with " + id );
             var data = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>( id );
			 // A new Projector is created on every call, so concurrent lookups share no projector
			 // instance.
			 IProductScale res = new Data.Projector().CreateFrom( data );
             // When res is null, string concatenation adds nothing and the trace simply ends with
             // "with ". The same holds for every End trace below, so a missing entity is visible
             // in the log without an exception.
             Log.Trace( "End method TryGetProductScaleById with " + res );
             return res;
        }

         
        
        /// <summary>
        /// The null-coalescing throw makes a null result from the Try method the only not-found
        /// signal. The exception records the id and the API interface type, not the server-side
        /// type that was queried.
        /// </summary>
        public IProductScale GetProductScaleById( Guid id )
        {
            return TryGetProductScaleById(id) ?? throw new EntityNotFoundException(id, typeof(IProductScale));
        }



        /// <summary>
        /// Same flow as the scale lookup, against measuring-unit records in ServerEntities.
        /// </summary>
        public IMeasuringUnit TryGetMeasuringUnitById( Guid id )
        {
             Log.Trace( "Start method TryGetMeasuringUnitById with " + id );
             // The generic argument fixes the static type of data, and C# picks the CreateFrom
             // overload from that type at compile time. Changing this argument therefore changes
             // which projection runs on the next line.
             var data = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMeasuringUnit>( id );
			 IMeasuringUnit res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetMeasuringUnitById with " + res );
             return res;
        }

         
        
        /// <summary>
        /// Throws EntityNotFoundException typed as IMeasuringUnit when the Try lookup returns null.
        /// </summary>
        public IMeasuringUnit GetMeasuringUnitById( Guid id )
        {
            return TryGetMeasuringUnitById(id) ?? throw new EntityNotFoundException(id, typeof(IMeasuringUnit));
        }



        /// <summary>
        /// Product sizes come from ServerEntities, like the other catalogue data in this file.
        /// </summary>
        public IProductSize TryGetProductSizeById( Guid id )
        {
             Log.Trace( "Start method TryGetProductSizeById with " + id );
             var data = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>( id );
			 IProductSize res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetProductSizeById with " + res );
             return res;
        }

         
        
        /// <summary>
        /// Throws EntityNotFoundException typed as IProductSize when the Try lookup returns null.
        /// </summary>
        public IProductSize GetProductSizeById( Guid id )
        {
            return TryGetProductSizeById(id) ?? throw new EntityNotFoundException(id, typeof(IProductSize));
        }



        /// <summary>
        /// Tags are looked up on their own; this method does no tag-group lookup, so callers
        /// needing the group must use TryGetProductTagGroupById.
        /// </summary>
        public IProductTag TryGetProductTagById( Guid id )
        {
             Log.Trace( "Start method TryGetProductTagById with " + id );
             var data = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>( id );
			 IProductTag res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetProductTagById with " + res );
             return res;
        }

         
        
        /// <summary>
        /// Throws EntityNotFoundException typed as IProductTag when the Try lookup returns null.
        /// </summary>
        public IProductTag GetProductTagById( Guid id )
        {
            return TryGetProductTagById(id) ?? throw new EntityNotFoundException(id, typeof(IProductTag));
        }



        /// <summary>
        /// Tag groups are read from ServerEntities by their own id.
        /// </summary>
        public IProductTagGroup TryGetProductTagGroupById( Guid id )
        {
             Log.Trace( "Start method TryGetProductTagGroupById with " + id );
             var data = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>( id );
			 IProductTagGroup res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetProductTagGroupById with " + res );
             return res;
        }

         
        
        /// <summary>
        /// Throws EntityNotFoundException typed as IProductTagGroup when the Try lookup returns
        /// null.
        /// </summary>
        public IProductTagGroup GetProductTagGroupById( Guid id )
        {
            return TryGetProductTagGroupById(id) ?? throw new EntityNotFoundException(id, typeof(IProductTagGroup));
        }



        /// <summary>
        /// The API's compound item template is built from a modifier schema record, so the API name
        /// and the server name differ for this pair.
        /// </summary>
        public ICompoundItemTemplate TryGetCompoundItemTemplateById( Guid id )
        {
             Log.Trace( "Start method TryGetCompoundItemTemplateById with " + id );
             // The lookup must use IModifierSchema, because it selects both the stored record kind
             // and the CreateFrom overload that produces ICompoundItemTemplate. Renaming either
             // side must keep this pairing.
             var data = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>( id );
			 ICompoundItemTemplate res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetCompoundItemTemplateById with " + res );
             return res;
        }

         
        
        public ICompoundItemTemplate GetCompoundItemTemplateById( Guid id )
        {
            // Throws EntityNotFoundException typed as ICompoundItemTemplate when the Try lookup
            // returns null.
            return TryGetCompoundItemTemplateById(id) ?? throw new EntityNotFoundException(id, typeof(ICompoundItemTemplate));
        }



        /// <summary>
        /// Removal types are read from ServerEntities and projected unchanged in shape.
        /// </summary>
        public IRemovalType TryGetRemovalTypeById( Guid id )
        {
             Log.Trace( "Start method TryGetRemovalTypeById with " + id );
             var data = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>( id );
			 IRemovalType res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetRemovalTypeById with " + res );
             return res;
        }

         
        
        public IRemovalType GetRemovalTypeById( Guid id )
        {
            // Throws EntityNotFoundException typed as IRemovalType when the Try lookup returns
            // null.
            return TryGetRemovalTypeById(id) ?? throw new EntityNotFoundException(id, typeof(IRemovalType));
        }



        /// <summary>
        /// Orders live in FrontEntities rather than ServerEntities, so this lookup goes to a
        /// different store than the catalogue lookups above.
        /// </summary>
        public IOrder TryGetOrderById( Guid id )
        {
             Log.Trace( "Start method TryGetOrderById with " + id );
             // The query asks for the base order entity type, and the matching CreateFrom overload
             // is the one chosen for IBaseOrderEntity.
             var data = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>( id );
			 IOrder res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetOrderById with " + res );
             return res;
        }

         
        
        public IOrder GetOrderById( Guid id )
        {
            // Throws EntityNotFoundException typed as IOrder when the Try lookup returns null.
            return TryGetOrderById(id) ?? throw new EntityNotFoundException(id, typeof(IOrder));
        }



        /// <summary>
        /// Delivery orders are read from FrontEntities as delivery-order entities.
        /// </summary>
        public IDeliveryOrder TryGetDeliveryOrderById( Guid id )
        {
             Log.Trace( "Start method TryGetDeliveryOrderById with " + id );
             var data = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>( id );
			 // This projection takes a second argument: the default value of
			 // Maybe<ICustomerEntity>. No customer record is fetched here, although
			 // TryGetClientById reads customers from CommonEntities.
			 IDeliveryOrder res = new Data.Projector().CreateFrom( data, default( Brarovo.Framework.Common.Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity> ) );
             Log.Trace( "End method TryGetDeliveryOrderById with " + res );
             return res;
        }

         
        
        public IDeliveryOrder GetDeliveryOrderById( Guid id )
        {
            // Throws EntityNotFoundException typed as IDeliveryOrder when the Try lookup returns
            // null.
            return TryGetDeliveryOrderById(id) ?? throw new EntityNotFoundException(id, typeof(IDeliveryOrder));
        }



        /// <summary>
        /// Cooking place types come from ServerEntities; the server and API interfaces share the
        /// name ICookingPlaceType, and only the fully qualified generic argument tells them apart.
        /// </summary>
        public ICookingPlaceType TryGetCookingPlaceTypeById( Guid id )
        {
             Log.Trace( "Start method TryGetCookingPlaceTypeById with " + id );
             var data = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>( id );
			 ICookingPlaceType res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetCookingPlaceTypeById with " + res );
             return res;
        }

         
        
        public ICookingPlaceType GetCookingPlaceTypeById( Guid id )
        {
            // Throws EntityNotFoundException typed as ICookingPlaceType when the Try lookup
            // returns null.
            return TryGetCookingPlaceTypeById(id) ?? throw new EntityNotFoundException(id, typeof(ICookingPlaceType));
        }



        /// <summary>
        /// Price categories are read as client price category records.
        /// </summary>
        public IPriceCategory TryGetPriceCategoryById( Guid id )
        {
             Log.Trace( "Start method TryGetPriceCategoryById with " + id );
             // IClientPriceCategory, not a type named after the API's IPriceCategory, is the
             // stored type queried here.
             var data = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>( id );
			 IPriceCategory res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetPriceCategoryById with " + res );
             return res;
        }

         
        
        public IPriceCategory GetPriceCategoryById( Guid id )
        {
            return TryGetPriceCategoryById(id) ?? throw new EntityNotFoundException(id, typeof(IPriceCategory));
        }



        /// <summary>
        /// Discount types are requested by their base server type, IBaseDiscountType.
        /// </summary>
        public IDiscountType TryGetDiscountTypeById( Guid id )
        {
             Log.Trace( "Start method TryGetDiscountTypeById with " + id );
             // Because the static type is the base interface, the base-type CreateFrom overload is
             // the one that runs for every discount type record returned.
             var data = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>( id );
			 IDiscountType res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetDiscountTypeById with " + res );
             return res;
        }

         
        
        public IDiscountType GetDiscountTypeById( Guid id )
        {
            return TryGetDiscountTypeById(id) ?? throw new EntityNotFoundException(id, typeof(IDiscountType));
        }



        /// <summary>
        /// Discount cards are read from ServerEntities by card id.
        /// </summary>
        public IDiscountCard TryGetDiscountCardById( Guid id )
        {
             Log.Trace( "Start method TryGetDiscountCardById with " + id );
             var data = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>( id );
			 IDiscountCard res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetDiscountCardById with " + res );
             return res;
        }

         
        
        public IDiscountCard GetDiscountCardById( Guid id )
        {
            // Throws EntityNotFoundException typed as IDiscountCard when the Try lookup returns
            // null.
            return TryGetDiscountCardById(id) ?? throw new EntityNotFoundException(id, typeof(IDiscountCard));
        }



        /// <summary>
        /// IKitchenOrder names both the API type imported through the Kitchen using and the server
        /// type written out in full on the TryGet call. Shortening that qualified name would make
        /// the reference ambiguous or resolve it to the wrong type.
        /// </summary>
        public IKitchenOrder TryGetKitchenOrderById( Guid id )
        {
             Log.Trace( "Start method TryGetKitchenOrderById with " + id );
             // Kitchen orders live in FrontEntities, like the other order-related records.
             var data = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>( id );
			 IKitchenOrder res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetKitchenOrderById with " + res );
             return res;
        }

         
        
        public IKitchenOrder GetKitchenOrderById( Guid id )
        {
            return TryGetKitchenOrderById(id) ?? throw new EntityNotFoundException(id, typeof(IKitchenOrder));
        }



        /// <summary>
        /// The API stocks list is built from a product stocks container record in FrontEntities.
        /// </summary>
        public IProductStocksList TryGetProductStocksListById( Guid id )
        {
             Log.Trace( "Start method TryGetProductStocksListById with " + id );
             var data = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>( id );
			 IProductStocksList res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetProductStocksListById with " + res );
             return res;
        }

         
        
        public IProductStocksList GetProductStocksListById( Guid id )
        {
            // Throws EntityNotFoundException typed as IProductStocksList when the Try lookup
            // returns null.
            return TryGetProductStocksListById(id) ?? throw new EntityNotFoundException(id, typeof(IProductStocksList));
        }



        /// <summary>
        /// Delivery cancel causes are read from ServerEntities, although delivery orders themselves
        /// come from FrontEntities.
        /// </summary>
        public IDeliveryCancelCause TryGetDeliveryCancelCauseById( Guid id )
        {
             Log.Trace( "Start method TryGetDeliveryCancelCauseById with " + id );
             var data = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>( id );
			 IDeliveryCancelCause res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetDeliveryCancelCauseById with " + res );
             return res;
        }

         
        
        public IDeliveryCancelCause GetDeliveryCancelCauseById( Guid id )
        {
            // Throws EntityNotFoundException typed as IDeliveryCancelCause when the Try lookup
            // returns null.
            return TryGetDeliveryCancelCauseById(id) ?? throw new EntityNotFoundException(id, typeof(IDeliveryCancelCause));
        }



        /// <summary>
        /// Reserves are read as reserve entities from FrontEntities.
        /// </summary>
        public IReserve TryGetReserveById( Guid id )
        {
             Log.Trace( "Start method TryGetReserveById with " + id );
             var data = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>( id );
			 IReserve res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetReserveById with " + res );
             return res;
        }

         
        
        public IReserve GetReserveById( Guid id )
        {
            // Throws EntityNotFoundException typed as IReserve when the Try lookup returns null.
            return TryGetReserveById(id) ?? throw new EntityNotFoundException(id, typeof(IReserve));
        }



        /// <summary>
        /// Regions come from ServerEntities.
        /// </summary>
        public IRegion TryGetRegionById( Guid id )
        {
             Log.Trace( "Start method TryGetRegionById with " + id );
             var data = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>( id );
			 IRegion res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetRegionById with " + res );
             return res;
        }

         
        
        public IRegion GetRegionById( Guid id )
        {
            return TryGetRegionById(id) ?? throw new EntityNotFoundException(id, typeof(IRegion));
        }



        /// <summary>
        /// Cities also come from ServerEntities.
        /// </summary>
        public ICity TryGetCityById( Guid id )
        {
             Log.Trace( "Start method TryGetCityById with " + id );
             var data = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>( id );
			 ICity res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetCityById with " + res );
             return res;
        }

         
        
        public ICity GetCityById( Guid id )
        {
            return TryGetCityById(id) ?? throw new EntityNotFoundException(id, typeof(ICity));
        }



        /// <summary>
        /// Streets are read from CommonEntities, unlike regions and cities, which come from
        /// ServerEntities.
        /// </summary>
        public IStreet TryGetStreetById( Guid id )
        {
             Log.Trace( "Start method TryGetStreetById with " + id );
             // CommonEntities is the store used only for streets and customers among these
             // lookups.
             var data = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>( id );
			 IStreet res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetStreetById with " + res );
             return res;
        }

         
        
        public IStreet GetStreetById( Guid id )
        {
            return TryGetStreetById(id) ?? throw new EntityNotFoundException(id, typeof(IStreet));
        }



        /// <summary>
        /// The API client is built from a customer entity record held in CommonEntities.
        /// </summary>
        public IClient TryGetClientById( Guid id )
        {
             Log.Trace( "Start method TryGetClientById with " + id );
             var data = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>( id );
			 IClient res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetClientById with " + res );
             return res;
        }

         
        
        public IClient GetClientById( Guid id )
        {
            // Throws EntityNotFoundException typed as IClient when the Try lookup returns null.
            return TryGetClientById(id) ?? throw new EntityNotFoundException(id, typeof(IClient));
        }



        /// <summary>
        /// Marketing sources are read from ServerEntities.
        /// </summary>
        public IMarketingSource TryGetMarketingSourceById( Guid id )
        {
             Log.Trace( "Start method TryGetMarketingSourceById with " + id );
             var data = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>( id );
			 IMarketingSource res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetMarketingSourceById with " + res );
             return res;
        }

         
        
        public IMarketingSource GetMarketingSourceById( Guid id )
        {
            return TryGetMarketingSourceById(id) ?? throw new EntityNotFoundException(id, typeof(IMarketingSource));
        }



        /// <summary>
        /// Survey items come from the Survey data namespace in ServerEntities.
        /// </summary>
        public ISurveyItem TryGetSurveyItemById( Guid id )
        {
             Log.Trace( "Start method TryGetSurveyItemById with " + id );
             var data = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>( id );
			 ISurveyItem res = new Data.Projector().CreateFrom( data );
             Log.Trace( "End method TryGetSurveyItemById with " + res );
             return res;
        }

         
        
        /// <summary>
        /// Throws EntityNotFoundException typed as ISurveyItem when the Try lookup returns null.
        /// </summary>
        public ISurveyItem GetSurveyItemById( Guid id )
        {
            return TryGetSurveyItemById(id) ?? throw new EntityNotFoundException(id, typeof(ISurveyItem));
        }

        #endregion
    }
}
