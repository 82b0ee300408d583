/*
 * Looks up cash-server entities by id and lists them, returning them as V7 API objects. Each
 * TryGetXById reads a raw entity from one of three stores on the ServiceFactory.Instance singleton
 * (FrontEntities, ServerEntities or CommonEntities) and passes it to a new Data.Projector, which
 * builds the API object. The matching GetXById calls that TryGet and throws
 * EntityNotFoundException when it gets null. The list methods enumerate a store, project every
 * entity and return a materialized list. The extern alias lets the V7 API types be named with the
 * IxteMexApiV7:: prefix, so they stay apart from same-named namespaces such as the unaliased
 * IxteMex.Api.Extensions.
 */
extern alias IxteMexApiV7;
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Data.Taxes;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;

#endregion

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region IOperationServiceInternal members

		// call singleton method
		public IRemovalType GetRemovalTypeById(Guid id)
		{
			// Uses the same try-then-throw shape as every Get method below: the lookup lives only
			// in the TryGet method, and this wrapper only changes what a missing entity means.
			var result = TryGetRemovalTypeById(id);

			if (result == null)
			{
				// The exception carries the requested id and the API interface type, not the
				// store's entity type, so the caller sees the same type name it asked for.
				throw new EntityNotFoundException(id, typeof (IRemovalType));
			}

			return result;
		}

		public IOrder TryGetOrderById(Guid id)
		{
			// Orders are read from the front store through the base order entity interface, so one
			// lookup serves whatever order entity is stored under this id.
			var entity = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(id);
			// If the projected result is null, the caller gets null back; GetOrderById turns that
			// same null into an exception.
			var result = new Data.Projector().CreateFrom(entity);

			return result;
		}

		public IOrder GetOrderById(Guid id)
		{
			// A null here is the only not-found signal: any non-null projection is returned
			// unchanged.
			var result = TryGetOrderById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IOrder));
			}

			return result;
		}

		public IDeliveryOrder TryGetDeliveryOrderById(Guid id)
		{
			var entity = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(id);
			// Passes a default Maybe for the customer, so the delivery projection gets no customer
			// entity from this path.
			var result = new Data.Projector().CreateFrom(entity, default(Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>));

			return result;
		}

		public IDeliveryOrder GetDeliveryOrderById(Guid id)
		{
			var result = TryGetDeliveryOrderById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IDeliveryOrder));
			}

			return result;
		}

		public IPriceCategory TryGetPriceCategoryById(Guid id)
		{
			// Price categories live in the server store as client price category entities, not in
			// the front or common stores.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(id);
			var result = new Data.Projector().CreateFrom(entity);

			return result;
		}

		public IPriceCategory GetPriceCategoryById(Guid id)
		{
			var result = TryGetPriceCategoryById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IPriceCategory));
			}

			return result;
		}

		public IDiscountType TryGetDiscountTypeById(Guid id)
		{
			// Reads through the base discount type interface, so any discount type entity stored
			// under the id can match.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(id);
			var result = new Data.Projector().CreateFrom(entity);

			return result;
		}

		public IDiscountType GetDiscountTypeById(Guid id)
		{
			var result = TryGetDiscountTypeById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IDiscountType));
			}

			return result;
		}

		public IDiscountCard TryGetDiscountCardById(Guid id)
		{
			// A card unknown to the server store makes this method return whatever the projector
			// builds from a missing entity, and GetDiscountCardById throws only if that is null.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(id);
			var result = new Data.Projector().CreateFrom(entity);

			return result;
		}

		public IDiscountCard GetDiscountCardById(Guid id)
		{
			var result = TryGetDiscountCardById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IDiscountCard));
			}

			return result;
		}

		public IKitchenOrder TryGetKitchenOrderById(Guid id)
		{
			// Kitchen orders come from the front store, unlike most of the lookup-style entities
			// here, which come from the server store.
			var entity = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(id);
			var result = new Data.Projector().CreateFrom(entity);

			return result;
		}

		public IKitchenOrder GetKitchenOrderById(Guid id)
		{
			var result = TryGetKitchenOrderById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IKitchenOrder));
			}

			return result;
		}

		public IProductStocksList TryGetProductStocksListById(Guid id)
		{
			// The API's product stocks list is projected from a stocks container entity with the
			// same id.
			var entity = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(id);
			var result = new Data.Projector().CreateFrom(entity);

			return result;
		}

		public IProductStocksList GetProductStocksListById(Guid id)
		{
			var result = TryGetProductStocksListById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IProductStocksList));
			}

			return result;
		}

		public IDeliveryCancelCause TryGetDeliveryCancelCauseById(Guid id)
		{
			// Cancel causes are read from the server store under the same id the caller passes in.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(id);
			var result = new Data.Projector().CreateFrom(entity);

			return result;
		}

		public IDeliveryCancelCause GetDeliveryCancelCauseById(Guid id)
		{
			var result = TryGetDeliveryCancelCauseById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IDeliveryCancelCause));
			}

			return result;
		}

		public IReserve TryGetReserveById(Guid id)
		{
			// Reserves come from the front store.
			var entity = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(id);
			var result = new Data.Projector().CreateFrom(entity);

			return result;
		}

		public IReserve GetReserveById(Guid id)
		{
			var result = TryGetReserveById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IReserve));
			}

			return result;
		}

		public IRegion TryGetRegionById(Guid id)
		{
			// Regions and cities both come from the server store, while streets come from the
			// common store.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(id);
			var result = new Data.Projector().CreateFrom(entity);

			return result;
		}

		public IRegion GetRegionById(Guid id)
		{
			var result = TryGetRegionById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IRegion));
			}

			return result;
		}

		public ICity TryGetCityById(Guid id)
		{
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(id);
			var result = new Data.Projector().CreateFrom(entity);

			return result;
		}

		public ICity GetCityById(Guid id)
		{
			var result = TryGetCityById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (ICity));
			}

			return result;
		}

		public IStreet TryGetStreetById(Guid id)
		{
			// Streets are read from the common store, so changing the store here changes which id
			// space the id is looked up in.
			var entity = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(id);
			var result = new Data.Projector().CreateFrom(entity);

			return result;
		}

		public IStreet GetStreetById(Guid id)
		{
			var result = TryGetStreetById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IStreet));
			}

			return result;
		}

		public IClient TryGetClientById(Guid id)
		{
			// API clients are projected from customer entities in the common store.
			var entity = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(id);
			var result = new Data.Projector().CreateFrom(entity);

			return result;
		}

		public IClient GetClientById(Guid id)
		{
			var result = TryGetClientById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IClient));
			}

			return result;
		}

		public IMarketingSource TryGetMarketingSourceById(Guid id)
		{
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(id);
			var result = new Data.Projector().CreateFrom(entity);

			return result;
		}

		public IMarketingSource GetMarketingSourceById(Guid id)
		{
			var result = TryGetMarketingSourceById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IMarketingSource));
			}

			return result;
		}

		public ISurveyItem TryGetSurveyItemById(Guid id)
		{
			// Survey items come from the server store's Survey entity namespace.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(id);
			var result = new Data.Projector().CreateFrom(entity);

			return result;
		}

		public ISurveyItem GetSurveyItemById(Guid id)
		{
			var result = TryGetSurveyItemById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (ISurveyItem));
			}

			return result;
		}

		public IPaymentType TryGetPaymentTypeById(Guid id)
		{
			// Payment types and tax categories below follow the same server-store lookup shape.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(id);
			var result = new Data.Projector().CreateFrom(entity);

			return result;
		}

		public IPaymentType GetPaymentTypeById(Guid id)
		{
			var result = TryGetPaymentTypeById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IPaymentType));
			}

			return result;
		}

		public ITaxCategory TryGetTaxCategoryById(Guid id)
		{
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(id);
			var result = new Data.Projector().CreateFrom(entity);

			return result;
		}

		public ITaxCategory GetTaxCategoryById(Guid id)
		{
			var result = TryGetTaxCategoryById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (ITaxCategory));
			}

			return result;
		}

		// call singleton method
		public ICashRegisterInfo TryGetCashRegisterInfoById(Guid id)
		{
			// Cash register info is built from the server store's cash register entity, not from a
			// separate info entity.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(id);
			var result = new Data.Projector().CreateFrom(entity);

			return result;
		}

		public ICashRegisterInfo GetCashRegisterInfoById(Guid id)
		{
			var result = TryGetCashRegisterInfoById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (ICashRegisterInfo));
			}

			return result;
		}

		public ICafeSession TryGetCafeSessionById(Guid id)
		{
			// Cafe sessions are read from the front store.
			var entity = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(id);
			var result = new Data.Projector().CreateFrom(entity);

			return result;
		}

		public ICafeSession GetCafeSessionById(Guid id)
		{
			var result = TryGetCafeSessionById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (ICafeSession));
			}

			return result;
		}

		// call multiple results method
		IReadOnlyList<IUser> IOperationServiceInternal.GetUsers()
		{
			// This is an explicit interface implementation, so it can only be called through an
			// IOperationServiceInternal reference. One projector is created per call and shared by
			// every element of the list.
			var projector = new Data.Projector();
			// Only entities that GetAllNotDeleted returns are projected. ToList runs the query and
			// projection once, at call time, so when the caller enumerates the result, the store
			// is not queried again.
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IUser>()
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		// call multiple results method
		IReadOnlyList<IRole> IOperationServiceInternal.GetRoles()
		{
			var projector = new Data.Projector();
			// Roles follow the same not-deleted enumeration and projection as users.
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRole>()
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		// call multiple results method
		IReadOnlyList<ITable> IOperationServiceInternal.GetTables()
		{
			var projector = new Data.Projector();
			// Tables come from the server store with deleted ones excluded by GetAllNotDeleted.
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITable>()
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		// call multiple results method
		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetRestaurantSections()
		{
			var projector = new Data.Projector();
			// Restaurant sections are listed the same way, one projection per not-deleted entity.
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRestaurantSection>()
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		// call multiple results method
		IReadOnlyList<ITerminalsGroup> IOperationServiceInternal.GetTerminalsGroups()
		{
			var projector = new Data.Projector();
			// API terminal groups are projected from the server store's group entities.
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IGroup>()
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		// call multiple results method
		IReadOnlyList<IOrderType> IOperationServiceInternal.GetOrderTypes()
		{
			var projector = new Data.Projector();
			// Only order types that GetAllNotDeleted returns appear here; deleted ones are listed
			// by GetDeletedOrderTypes below.
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IOrderType>()
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		// call multiple results method
		IReadOnlyList<IOrderType> IOperationServiceInternal.GetDeletedOrderTypes()
		{
			var projector = new Data.Projector();
			// Reads every order type, deleted or not, and keeps only those whose Deleted flag is
			// true. For example, a store with three order types, one of them flagged deleted,
			// yields a one-element list.
			return ServiceFactory.Instance.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IOrderType>()
				.Where(e => e.Deleted)
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		// call multiple results method
		IReadOnlyList<IProductGroup> IOperationServiceInternal.GetProductGroups()
		{
			var projector = new Data.Projector();
			// Product groups, categories, scales and sizes each list the not-deleted entities of
			// their own server-store type.
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		// call multiple results method
		IReadOnlyList<IProductCategory> IOperationServiceInternal.GetProductCategories()
		{
			var projector = new Data.Projector();
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductCategory>()
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		// call multiple results method
		IReadOnlyList<IProductScale> IOperationServiceInternal.GetProductScales()
		{
			var projector = new Data.Projector();
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductScale>()
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		// call multiple results method
		IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductSizes()
		{
			var projector = new Data.Projector();
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductSize>()
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		// call multiple results method
		IReadOnlyList<ICompoundItemTemplate> IOperationServiceInternal.GetCompoundItemTemplates()
		{
			var projector = new Data.Projector();
			// Compound item templates are projected from modifier schema entities.
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IModifierSchema>()
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		// call multiple results method
		IReadOnlyList<IPriceCategory> IOperationServiceInternal.GetPriceCategories()
		{
			var projector = new Data.Projector();
			// Lists the same client price category entities that TryGetPriceCategoryById looks up
			// by id, but only the not-deleted ones.
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IClientPriceCategory>()
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		// call multiple results method
		IReadOnlyList<IDiscountType> IOperationServiceInternal.GetDiscountTypes()
		{
			var projector = new Data.Projector();
			// Lists entities through the base discount type interface, matching the single lookup
			// in TryGetDiscountTypeById.
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IBaseDiscountType>()
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		// call multiple results method
		IReadOnlyList<IDiscountCard> IOperationServiceInternal.GetDiscountCards()
		{
			var projector = new Data.Projector();
			// Discount cards are listed from the server store with deleted cards excluded.
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDiscountCard>()
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		// call multiple results method
		IReadOnlyList<IKitchenOrder> IOperationServiceInternal.GetKitchenOrders()
		{
			var projector = new Data.Projector();
			// Kitchen orders come from the front store through GetAll with no deleted filter.
			// Every kitchen order the store returns is projected, unlike the server-store lists
			// above.
			return ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>()
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		#endregion
	}
}
