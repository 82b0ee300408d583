/*
 * Implements part of the internal operation service by reading entities from the cash server's
 * entity stores and turning each one into an API object through Projector.This.CreateFrom. Most
 * list methods read ServerEntities with GetAllNotDeleted, while product stock lists, cafe sessions
 * and documents read FrontEntities with GetAll. The per-product and per-section lookups take an
 * API object and resolve its source entity through the TryGet or Get helpers. They then project a
 * related entity taken from that source. Every method writes a start trace, and on its normal path
 * an end trace, through Log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Orders;
using Brarovo.CashServer.Services;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.V10.Data;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.ProductStocks;

namespace IxteMex.Api.V10
{
	sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region Internal operation service interface implementation
		
		/// <summary>
		/// Interface members are implemented explicitly, so these methods can be called only
		/// through an IOperationServiceInternal reference. Each list method follows the same steps:
		/// fetch the entities, project each one, then build a list.
		/// </summary>
		IReadOnlyList<IPriceCategory> IOperationServiceInternal.GetPriceCategories()
		{
			Log.Trace("Start method GetPriceCategories");
			// ToList runs the projection right away, so the caller gets a filled list built at
			// call time rather than a lazy query over the store. An empty store gives an empty
			// list, not null.
			var priceCategories = ServiceFactory.Instance.ServerEntities
				.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IClientPriceCategory>()
				.Select(e => Projector.This.CreateFrom(e))
				.ToList();
			Log.Trace("End method GetPriceCategories with " + priceCategories);
			return priceCategories;
		}

		IReadOnlyList<IDiscountType> IOperationServiceInternal.GetDiscountTypes()
		{
			Log.Trace("Start method GetDiscountTypes");
			var discountTypes = ServiceFactory.Instance.ServerEntities
				.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IBaseDiscountType>()
				.Select(e => Projector.This.CreateFrom(e))
				.ToList();
			Log.Trace("End method GetDiscountTypes with " + discountTypes);
			return discountTypes;
		}

		IReadOnlyList<IDiscountCard> IOperationServiceInternal.GetDiscountCards()
		{
			Log.Trace("Start method GetDiscountCards");
			var discountCards = ServiceFactory.Instance.ServerEntities
				.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDiscountCard>()
				.Select(e => Projector.This.CreateFrom(e))
				.ToList();
			Log.Trace("End method GetDiscountCards with " + discountCards);
			return discountCards;
		}

		/// <summary>
		/// Reads FrontEntities with GetAll rather than ServerEntities with GetAllNotDeleted, so
		/// this method asks for no not-deleted filter. GetCafeSessions and GetDocuments read their
		/// entities the same way.
		/// </summary>
		IReadOnlyList<IProductStocksList> IOperationServiceInternal.GetProductStocksLists()
		{
			Log.Trace("Start method GetProductStocksLists");
			var productStocksLists = ServiceFactory.Instance.FrontEntities
				.GetAll<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>()
				.Select(e => Projector.This.CreateFrom(e))
				.ToList();
			Log.Trace("End method GetProductStocksLists with " + productStocksLists);
			return productStocksLists;
		}

		IReadOnlyList<IDeliveryCancelCause> IOperationServiceInternal.GetDeliveryCancelCauses()
		{
			Log.Trace("Start method GetDeliveryCancelCauses");
			var causes = ServiceFactory.Instance.ServerEntities
				.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>()
				.Select(e => Projector.This.CreateFrom(e))
				.ToList();
			Log.Trace("End method GetDeliveryCancelCauses with " + causes);
			return causes;
		}

		IReadOnlyList<IRegion> IOperationServiceInternal.GetRegions()
		{
			Log.Trace("Start method GetRegions");
			var regions = ServiceFactory.Instance.ServerEntities
				.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRegion>()
				.Select(e => Projector.This.CreateFrom(e))
				.ToList();
			Log.Trace("End method GetRegions with " + regions);
			return regions;
		}

		IReadOnlyList<ICity> IOperationServiceInternal.GetCities()
		{
			Log.Trace("Start method GetCities");
			var cities = ServiceFactory.Instance.ServerEntities
				.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICity>()
				.Select(e => Projector.This.CreateFrom(e))
				.ToList();
			Log.Trace("End method GetCities with " + cities);
			return cities;
		}

		IReadOnlyList<IMarketingSource> IOperationServiceInternal.GetMarketingSources()
		{
			Log.Trace("Start method GetMarketingSources");
			var marketingSources = ServiceFactory.Instance.ServerEntities
				.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMarketingSource>()
				.Select(e => Projector.This.CreateFrom(e))
				.ToList();
			Log.Trace("End method GetMarketingSources with " + marketingSources);
			return marketingSources;
		}

		IReadOnlyList<ISurveyItem> IOperationServiceInternal.GetSurveyItems()
		{
			Log.Trace("Start method GetSurveyItems");
			var surveyItems = ServiceFactory.Instance.ServerEntities
				.GetAllNotDeleted<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>()
				.Select(e => Projector.This.CreateFrom(e))
				.ToList();
			Log.Trace("End method GetSurveyItems with " + surveyItems);
			return surveyItems;
		}

		IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypes()
		{
			Log.Trace("Start method GetPaymentTypes");
			var paymentTypes = ServiceFactory.Instance.ServerEntities
				.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentType>()
				.Select(e => Projector.This.CreateFrom(e))
				.ToList();
			Log.Trace("End method GetPaymentTypes with " + paymentTypes);
			return paymentTypes;
		}

		IReadOnlyList<ITaxCategory> IOperationServiceInternal.GetTaxCategories()
		{
			Log.Trace("Start method GetTaxCategories");
			var taxCategories = ServiceFactory.Instance.ServerEntities
				.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITaxCategory>()
				.Select(e => Projector.This.CreateFrom(e))
				.ToList();
			Log.Trace("End method GetTaxCategories with " + taxCategories);
			return taxCategories;
		}

		/// <summary>
		/// The source interface is ICashRegister but the result type is ICashRegisterInfo, so the
		/// projection chooses its overload by the source type. GetPrintingDeviceInfos pairs
		/// IPrintingDevice with IPrintingDeviceInfo in the same way.
		/// </summary>
		IReadOnlyList<ICashRegisterInfo> IOperationServiceInternal.GetCashRegisterInfos()
		{
			Log.Trace("Start method GetCashRegisterInfos");
			var cashRegisterInfos = ServiceFactory.Instance.ServerEntities
				.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICashRegister>()
				.Select(e => Projector.This.CreateFrom(e))
				.ToList();
			Log.Trace("End method GetCashRegisterInfos with " + cashRegisterInfos);
			return cashRegisterInfos;
		}

		IReadOnlyList<IPrintingDeviceInfo> IOperationServiceInternal.GetPrintingDeviceInfos()
		{
			Log.Trace("Start method GetPrintingDeviceInfos");
			var printingDevicesInfos = ServiceFactory.Instance.ServerEntities
				.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPrintingDevice>()
				.Select(e => Projector.This.CreateFrom(e))
				.ToList();
			Log.Trace("End method GetPrintingDeviceInfos with " + printingDevicesInfos);
			return printingDevicesInfos;
		}

		IReadOnlyList<ICafeSession> IOperationServiceInternal.GetCafeSessions()
		{
			Log.Trace("Start method GetCafeSessions");
			var cafeSessions = ServiceFactory.Instance.FrontEntities
				.GetAll<Brarovo.CashServer.Services.Data.ICafeSession>()
				.Select(e => Projector.This.CreateFrom(e))
				.ToList();
			Log.Trace("End method GetCafeSessions with " + cafeSessions);
			return cafeSessions;
		}
		
		IReadOnlyList<IWaiterTeam> IOperationServiceInternal.GetWaiterTeams()
		{
			Log.Trace("Start method GetWaiterTeams");
			var waiterTeams = ServiceFactory.Instance.ServerEntities
				.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IWaiterTeam>()
				.Select(e => Projector.This.CreateFrom(e))
				.ToList();
			Log.Trace("End method GetWaiterTeams with " + waiterTeams);
			return waiterTeams;
		}

		/// <summary>
		/// Document entities come from the Documents sub-namespace of the front store and are
		/// projected one by one into IDocument, in the order that GetAll yields them.
		/// </summary>
		IReadOnlyList<IDocument> IOperationServiceInternal.GetDocuments()
		{
			Log.Trace("Start method GetDocuments");
			var documents = ServiceFactory.Instance.FrontEntities
				.GetAll<Brarovo.CashServer.Services.Data.Documents.IDocumentEntity>()
				.Select(e => Projector.This.CreateFrom(e))
				.ToList();
			Log.Trace("End method GetDocuments with " + documents);
			return documents;
		}

		/// <summary>
		/// A null argument throws ArgumentNullException, while a section without a source entity
		/// returns null. Callers can therefore tell a missing argument apart from a missed lookup.
		/// </summary>
		ISectionSchema IOperationServiceInternal.TryGetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection)
		{
			Log.Trace($"Start method TryGetSectionSchemaByRestaurantSection with {restaurantSection}");
			if (restaurantSection == null)
			{
				throw new ArgumentNullException(nameof(restaurantSection));
			}
			// Returning here skips the end trace, so a miss leaves only the start line in the log.
			var restaurantSectionSource = TryGetRestaurantSectionSource(restaurantSection);
			if (restaurantSectionSource == null)
			{
				return null;
			}
			// The schema comes from the resolved source entity's SectionSchema, not from the API
			// object passed in.
			var sectionSchema = Projector.This.CreateFrom(restaurantSectionSource.SectionSchema);
			// The end trace names the method without the Try prefix, so log searches for one call
			// should match both names.
			Log.Trace($"End method GetSectionSchemaByRestaurantSection with {sectionSchema}");
			return sectionSchema;
		}

		/// <summary>
		/// Follows the same pattern as the section lookup: a null product throws, and a product
		/// without a source entity returns null.
		/// </summary>
		IProductGroup IOperationServiceInternal.TryGetParentByProduct(IProduct product)
		{
			Log.Trace($"Start method TryGetParentByProduct with {product}");
			if (product == null)
			{
				throw new ArgumentNullException(nameof(product));
			}
			var productSource = TryGetProductSource(product);
			if (productSource == null)
			{
				return null;
			}
			// The parent group is read from the source entity and projected, so the result
			// reflects the store's current parent, not any value held on the API product.
			var productGroup = Projector.This.CreateFrom(productSource.Parent);
			Log.Trace($"End method GetParentByProduct with {productGroup}");
			return productGroup;
		}

		/// <summary>
		/// Calls GetProductSource rather than TryGetProductSource and does no null check on its
		/// result. Whatever happens when no source is found is left to that helper.
		/// </summary>
		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetIncludedInMenuSectionsByProduct(IProduct product)
		{
			Log.Trace($"Start method GetIncludedInMenuSectionsByProduct with {product}");
			if (product == null)
			{
				throw new ArgumentNullException(nameof(product));
			}
			var productSource = GetProductSource(product);
			// For a product that has a source but no included sections, the result is an empty
			// list, because ToList never returns null.
			var includedInMenuSections = productSource.GetIncludedInMenuSections()
				.Select(e => Projector.This.CreateFrom(e))
				.ToList();
			Log.Trace($"End method GetIncludedInMenuSectionsByProduct with {includedInMenuSections}");
			return includedInMenuSections;
		}

		/// <summary>
		/// Does the same projection as GetIncludedInMenuSectionsByProduct, but a product without a
		/// source entity gives null instead. Null here means the lookup missed, while an empty list
		/// means the product has a source but is in no menu section.
		/// </summary>
		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.TryGetIncludedInMenuSectionsByProduct(IProduct product)
		{
			Log.Trace($"Start method TryGetIncludedInMenuSectionsByProduct with {product}");
			if (product == null)
			{
				throw new ArgumentNullException(nameof(product));
			}
			var productSource = TryGetProductSource(product);
			if (productSource == null)
			{
				// Like the other Try lookups, this early return writes no end trace.
				return null;
			}
			var restaurantSections = productSource.GetIncludedInMenuSections()
				.Select(e => Projector.This.CreateFrom(e))
				.ToList();
			Log.Trace($"End method TryGetIncludedInMenuSectionsByProduct with {restaurantSections}");
			return restaurantSections;
		}
		#endregion
	}
}
