/*
 * Serves reference data and a few per-object lookups by reading cash-server entities through
 * ServiceFactory.Instance and turning each into an API-side object with a Projector. Each list
 * method takes the same path: trace the start, make a fresh Projector, fetch all entities of one
 * server type, project each in a LINQ Select, copy into a List and trace the end. Most lists read
 * ServerEntities with GetAllNotDeleted; product stocks lists, cafe sessions and documents read
 * FrontEntities with GetAll. The section and product lookups first resolve the passed API object
 * to its server entity through helpers of this class, then project a related entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.ProductStocks;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Extensions;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.V10Preview2.Data;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V10Preview2
{
	/// <summary>
	/// Интерфейс для получения различных вспомогательных данных.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Возвращает список типов готовки.
		/// </summary>
		IReadOnlyList<ICookingPlaceType> IOperationServiceInternal.GetCookingPlaceTypes()
		{
			// Every list method opens and closes with a trace line, so a start entry without a
			// matching end entry in the log means the fetch or the projection threw in between.
			Log.Trace("Start method GetCookingPlaceTypes");
			// A new Projector is made on each call and captured by the Select lambda below, so no
			// projector state is kept on the service from one call to the next.
			var projector = new Projector();
			// ToList runs the whole query here, so every entity is fetched and projected before
			// the method returns rather than later when the caller enumerates; an empty sequence
			// from the store gives an empty list.
			List<ICookingPlaceType> ret = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICookingPlaceType>()
			                                            .Select(e => projector.CreateFrom(e))
			                                            .ToList();
			Log.Trace("End method GetCookingPlaceTypes with " + ret);
			// The concrete List goes back through the IReadOnlyList return type, so callers get
			// only read access through that interface.
			return ret;
		}
		
		/// <summary>
		/// Возвращает список ценовых категорий.
		/// </summary>
		IReadOnlyList<IPriceCategory> IOperationServiceInternal.GetPriceCategories()
		{
			Log.Trace("Start method GetPriceCategories");
			var projector = new Projector();
			// Server IClientPriceCategory entities become API IPriceCategory objects; which
			// CreateFrom mapping runs is fixed at compile time by the element type of the query.
			List<IPriceCategory> ret = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IClientPriceCategory>()
			                                            .Select(e => projector.CreateFrom(e))
			                                            .ToList();
			Log.Trace("End method GetPriceCategories with " + ret);
			return ret;
		}

		/// <summary>
		/// Типы скидок.
		/// </summary>
		IReadOnlyList<IDiscountType> IOperationServiceInternal.GetDiscountTypes()
		{
			Log.Trace("Start method GetDiscountTypes");
			var projector = new Projector();
			// The query asks for the base interface IBaseDiscountType, so every entity the store
			// returns for that interface is projected to an IDiscountType.
			List<IDiscountType> ret = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IBaseDiscountType>()
			                                            .Select(e => projector.CreateFrom(e))
			                                            .ToList();
			Log.Trace("End method GetDiscountTypes with " + ret);
			return ret;
		}

		/// <summary>
		/// Возвращает список дисконтных карт.
		/// </summary>
		IReadOnlyList<IDiscountCard> IOperationServiceInternal.GetDiscountCards()
		{
			Log.Trace("Start method GetDiscountCards");
			var projector = new Projector();
			// Same flow as the lists above, applied to not-deleted IDiscountCard entities, one
			// IDiscountCard per entity.
			List<IDiscountCard> ret = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDiscountCard>()
			                                            .Select(e => projector.CreateFrom(e))
			                                            .ToList();
			Log.Trace("End method GetDiscountCards with " + ret);
			return ret;
		}

		/// <summary>
		/// Получить шаблоны учёта для внешней системы исходных данных (например, 1C:Предприятие 8.2).
		/// </summary>
		IReadOnlyList<IProductStocksList> IOperationServiceInternal.GetProductStocksLists()
		{
			Log.Trace("Start method GetProductStocksLists");
			var projector = new Projector();
			// Unlike the server lists, product stock containers come from FrontEntities through
			// GetAll, so no not-deleted filter is requested at this call; each
			// IProductStocksContainer maps to one IProductStocksList.
			List<IProductStocksList> ret = ServiceFactory.Instance.FrontEntities.GetAll<IProductStocksContainer>()
			                                            .Select(e => projector.CreateFrom(e))
			                                            .ToList();
			Log.Trace("End method GetProductStocksLists with " + ret);
			return ret;
		}

		/// <summary>
		/// Возвращает перечень причин отмены доставки.
		/// </summary>
		IReadOnlyList<IDeliveryCancelCause> IOperationServiceInternal.GetDeliveryCancelCauses()
		{
			Log.Trace("Start method GetDeliveryCancelCauses");
			var projector = new Projector();
			// Delivery cancel causes are read from ServerEntities with the not-deleted filter,
			// like most lists here.
			List<IDeliveryCancelCause> ret = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>()
			                                            .Select(e => projector.CreateFrom(e))
			                                            .ToList();
			Log.Trace("End method GetDeliveryCancelCauses with " + ret);
			return ret;
		}
		
		/// <summary>
		/// Возвращает список регионов.
		/// </summary>
		IReadOnlyList<IRegion> IOperationServiceInternal.GetRegions()
		{
			Log.Trace("Start method GetRegions");
			var projector = new Projector();
			// Regions and cities are fetched by separate methods; nothing here links a city to its
			// region.
			List<IRegion> ret = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRegion>()
			                                            .Select(e => projector.CreateFrom(e))
			                                            .ToList();
			Log.Trace("End method GetRegions with " + ret);
			return ret;
		}

		/// <summary>
		/// Возвращает список городов.
		/// </summary>
		IReadOnlyList<ICity> IOperationServiceInternal.GetCities()
		{
			Log.Trace("Start method GetCities");
			var projector = new Projector();
			// Each not-deleted server ICity entity yields one API ICity.
			List<ICity> ret = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICity>()
			                                            .Select(e => projector.CreateFrom(e))
			                                            .ToList();
			Log.Trace("End method GetCities with " + ret);
			return ret;
		}
		
		/// <summary>
		/// Возвращает список источников рекламы.
		/// </summary>
		IReadOnlyList<IMarketingSource> IOperationServiceInternal.GetMarketingSources()
		{
			Log.Trace("Start method GetMarketingSources");
			var projector = new Projector();
			// Marketing sources follow the same server-side, not-deleted path.
			List<IMarketingSource> ret = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMarketingSource>()
			                                            .Select(e => projector.CreateFrom(e))
			                                            .ToList();
			Log.Trace("End method GetMarketingSources with " + ret);
			return ret;
		}
		
		/// <summary>
		/// Вопросы к опросу гостя.
		/// </summary>
		IReadOnlyList<ISurveyItem> IOperationServiceInternal.GetSurveyItems()
		{
			Log.Trace("Start method GetSurveyItems");
			var projector = new Projector();
			// Survey items are taken from the Survey sub-namespace of the server data types and
			// projected to ISurveyItem.
			List<ISurveyItem> ret = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>()
			                                            .Select(e => projector.CreateFrom(e))
			                                            .ToList();
			Log.Trace("End method GetSurveyItems with " + ret);
			return ret;
		}
		
		/// <summary>
		/// Возвращает список типов оплат.
		/// </summary>
		IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypes()
		{
			Log.Trace("Start method GetPaymentTypes");
			var projector = new Projector();
			// Each not-deleted IPaymentType entity on the server becomes one API IPaymentType.
			List<IPaymentType> ret = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentType>()
			                                            .Select(e => projector.CreateFrom(e))
			                                            .ToList();
			Log.Trace("End method GetPaymentTypes with " + ret);
			return ret;
		}
		
		/// <summary>
		/// Возвращает список налоговых категорий
		/// </summary>
		IReadOnlyList<ITaxCategory> IOperationServiceInternal.GetTaxCategories()
		{
			Log.Trace("Start method GetTaxCategories");
			var projector = new Projector();
			// Tax categories use the same flow; the server and API interfaces share the
			// ITaxCategory name but live in different namespaces, hence the fully qualified server
			// type.
			List<ITaxCategory> ret = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITaxCategory>()
			                                            .Select(e => projector.CreateFrom(e))
			                                            .ToList();
			Log.Trace("End method GetTaxCategories with " + ret);
			return ret;
		}

		/// <summary>
		/// Возвращает пречень касс.
		/// </summary>
		IReadOnlyList<ICashRegisterInfo> IOperationServiceInternal.GetCashRegisterInfos()
		{
			Log.Trace("Start method GetCashRegisterInfos");
			var projector = new Projector();
			// Each not-deleted server ICashRegister entity is projected to one ICashRegisterInfo,
			// so the element type differs between the query and the result.
			List<ICashRegisterInfo> ret = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICashRegister>()
			                                            .Select(e => projector.CreateFrom(e))
			                                            .ToList();
			Log.Trace("End method GetCashRegisterInfos with " + ret);
			return ret;
		}

		/// <summary>
		/// Возвращает список печатающих устройств.
		/// </summary>
		IReadOnlyList<IPrintingDeviceInfo> IOperationServiceInternal.GetPrintingDeviceInfos()
		{
			Log.Trace("Start method GetPrintingDeviceInfos");
			var projector = new Projector();
			// Likewise, each not-deleted IPrintingDevice entity becomes one IPrintingDeviceInfo.
			List<IPrintingDeviceInfo> ret = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPrintingDevice>()
			                                            .Select(e => projector.CreateFrom(e))
			                                            .ToList();
			Log.Trace("End method GetPrintingDeviceInfos with " + ret);
			return ret;
		}

		/// <summary>
		/// Кафе-сессии.
		/// </summary>
		IReadOnlyList<ICafeSession> IOperationServiceInternal.GetCafeSessions()
		{
			Log.Trace("Start method GetCafeSessions");
			var projector = new Projector();
			// Cafe sessions, like product stock lists and documents, are read from FrontEntities
			// with GetAll rather than from ServerEntities.
			List<ICafeSession> ret = ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.ICafeSession>()
			                                            .Select(e => projector.CreateFrom(e))
			                                            .ToList();
			Log.Trace("End method GetCafeSessions with " + ret);
			return ret;
		}

		/// <summary>
		/// Команды официантов(смен)
		/// </summary>
		IReadOnlyList<IWaiterTeam> IOperationServiceInternal.GetWaiterTeams()
		{
			Log.Trace("Start method GetWaiterTeams");
			var projector = new Projector();
			// Waiter teams come from ServerEntities with the not-deleted filter and map one to one
			// to IWaiterTeam.
			List<IWaiterTeam> ret = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IWaiterTeam>()
			                                            .Select(e => projector.CreateFrom(e))
			                                            .ToList();
			Log.Trace("End method GetWaiterTeams with " + ret);
			return ret;
		}
		
		/// <summary>
		/// Возвращает документы из локальной базы.
		/// </summary>
		IReadOnlyList<IDocument> IOperationServiceInternal.GetDocuments()
		{
			Log.Trace("Start method GetDocuments");
			var projector = new Projector();
			// Document entities from the Documents sub-namespace are read through
			// FrontEntities.GetAll and each becomes one IDocument.
			List<IDocument> ret = ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Documents.IDocumentEntity>()
			                                            .Select(e => projector.CreateFrom(e))
			                                            .ToList();
			Log.Trace("End method GetDocuments with " + ret);
			return ret;
		}

		/// <summary>
		/// Возвращает оригинал схемы размещения.
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// Выбрасывается <paramref name="restaurantSection">restaurantSection</paramref> равен <code>null</code>.
		/// </exception>
		/// <returns> схему размещения или <code>null</code>, если указанный раздел зала не принадлежит ресторану. </returns>
		ISectionSchema IOperationServiceInternal.TryGetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection)
		{
			// The argument is traced before the null check, so a null section still writes a start
			// line before the exception.
			Log.Trace("Start method TryGetSectionSchemaByRestaurantSection with " + restaurantSection);
			// A null section fails fast with ArgumentNullException naming the parameter, before
			// any lookup runs.
			if (restaurantSection == null)
				throw new ArgumentNullException("restaurantSection");
			// TryGetRestaurantSectionSource resolves the API section to its server entity; a null
			// result is passed straight on as this method's null return, and in that case no end
			// trace is written.
			var targetRestaurantSectionSource = TryGetRestaurantSectionSource(restaurantSection);
			if (targetRestaurantSectionSource == null)
				return null;
			// Only the SectionSchema of the resolved entity is projected, through a fresh
			// Projector, since there is no list here to share one across.
			ISectionSchema ret = new Projector().CreateFrom(targetRestaurantSectionSource.SectionSchema);
			Log.Trace("End method GetSectionSchemaByRestaurantSection with " + ret);
			return ret;
		}

		/// <summary>
		/// Возвращает оригинал группы (не из домашней номенклатуры) или категории, которой принадлежит <paramref name="product"/>,
		/// либо <code>null</code>, если родительская группа не определена (в том числе для продуктов из домашней номенклатуры).
		/// </summary>
		/// <param name="product"> товар, для которого запрашивается родительская категория/группа </param>
		/// <exception cref="ArgumentNullException">
		/// Выбрасывается <paramref name="product">product</paramref> равен <code>null</code>.
		/// </exception>
		IProductGroup IOperationServiceInternal.TryGetParentByProduct(IProduct product)
		{
			// The trace runs before the null check, as in the section lookup above.
			Log.Trace("Start method TryGetParentByProduct with " + product);
			if (product == null)
				throw new ArgumentNullException("product");
			// TryGetProductSource maps the API product back to its server entity; when it yields
			// null the method returns null and skips the end trace.
			var targetProductSource = TryGetProductSource(product);
			if (targetProductSource == null)
				return null;
			// The entity's Parent is what gets projected into IProductGroup, so the result
			// describes the product's parent group or category, not the product itself.
			IProductGroup ret = new Projector().CreateFrom(targetProductSource.Parent);
			Log.Trace("End method GetParentByProduct with " + ret);
			return ret;
		}

		/// <summary>
		/// Возвращает все типы залов, в которых представлен данный продукт.
		/// </summary>
		/// <param name="product"> Продукт, для которого запрашиваются типы залов. </param>
		/// <returns> Типы залов, в которых представлен данный продукт. </returns>
		/// <exception cref="ArgumentNullException">
		/// Выбрасывается <paramref name="product"/> — <code>null</code>.
		/// </exception>
		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetIncludedInMenuSectionsByProduct(IProduct product)
		{
			Log.Trace("Start method GetIncludedInMenuSectionsByProduct with " + product);
			if (product == null)
				throw new ArgumentNullException("product");
			// GetProductSource is used here instead of the Try variant, and its result is
			// dereferenced with no null check, so this method has no null-return path like the two
			// lookups above.
			var targetProductSource = GetProductSource(product);
			var projector = new Projector();
			// GetIncludedInMenuSections on the server product gives the sections; each is
			// projected to IRestaurantSection and the whole set is copied into a list, so an empty
			// sequence gives an empty list.
			List<IRestaurantSection> ret = targetProductSource.GetIncludedInMenuSections()
			                                            .Select(e => projector.CreateFrom(e))
			                                            .ToList();
			Log.Trace("End method GetIncludedInMenuSectionsByProduct with " + ret);
			return ret;
		}
	}
}
