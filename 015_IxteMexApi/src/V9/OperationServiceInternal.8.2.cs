/*
 * Exposes reference and configuration data from the cash server's entity store to API V9 callers
 * as read-only lists of V9 data contracts. Every method follows the same path: it logs entry,
 * reads all entities of one server type, converts each through a fresh Projector, collects the
 * results into a List and logs exit with that list. Most methods read ServerEntities with the
 * deleted records filtered out, while GetProductStocksLists reads FrontEntities without that
 * filter. The methods share no state, so callers may invoke them in any order. The extern alias
 * keeps the V9 contract types apart from same-named types in other referenced assemblies.
 */
extern alias IxteMexApiV9;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV9::IxteMex.Api.Data.Taxes;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;

namespace IxteMex.Api.V9
{
	/// <summary>
	/// Implements the V9 internal operation interface explicitly, so these methods are reachable
	/// only through an IOperationServiceInternal reference and not through the class itself.
	/// </summary>
	internal sealed class OperationServiceInternal : DisconnectableMarshalByRefObject, IxteMex.Api.V9.IOperationServiceInternal
	{
		/// <summary>
		/// Returns one projected scale for every non-deleted server product scale, and an empty
		/// list when the store holds none.
		/// </summary>
		IReadOnlyList<IProductScale> IxteMex.Api.V9.IOperationServiceInternal.GetProductScales()
		{
			Log.Trace("Start method GetProductScales");

			// Each call builds its own Projector, so no projector instance is shared between calls
			// or threads.
			var projector = new Projector();
			// The CreateFrom overload is picked at compile time from the entity's static type, so
			// changing the generic argument of GetAllNotDeleted also changes which conversion
			// runs. ToList runs the query inside this call, so the caller gets a finished snapshot
			// rather than a deferred query that would read the store later.
			var result = (
				from entity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductScale>()
				select projector.CreateFrom(entity)).ToList();

			Log.Trace("End method GetProductScales with " + result);
			return result;
		}

		IReadOnlyList<IMeasuringUnit> IxteMex.Api.V9.IOperationServiceInternal.GetMeasuringUnits()
		{
			Log.Trace("Start method GetMeasuringUnits");

			var projector = new Projector();
			var result = (
				from entity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMeasuringUnit>()
				select projector.CreateFrom(entity)).ToList();

			Log.Trace("End method GetMeasuringUnits with " + result);
			return result;
		}

		IReadOnlyList<IProductSize> IxteMex.Api.V9.IOperationServiceInternal.GetProductSizes()
		{
			Log.Trace("Start method GetProductSizes");

			var projector = new Projector();
			var result = (
				from entity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductSize>()
				select projector.CreateFrom(entity)).ToList();

			Log.Trace("End method GetProductSizes with " + result);
			return result;
		}

		IReadOnlyList<IProductTag> IxteMex.Api.V9.IOperationServiceInternal.GetProductTags()
		{
			Log.Trace("Start method GetProductTags");

			var projector = new Projector();
			var result = (
				from entity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductTag>()
				select projector.CreateFrom(entity)).ToList();

			Log.Trace("End method GetProductTags with " + result);
			return result;
		}

		IReadOnlyList<IProductTagGroup> IxteMex.Api.V9.IOperationServiceInternal.GetProductTagGroups()
		{
			Log.Trace("Start method GetProductTagGroups");

			var projector = new Projector();
			var result = (
				from entity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductTagGroup>()
				select projector.CreateFrom(entity)).ToList();

			Log.Trace("End method GetProductTagGroups with " + result);
			return result;
		}

		/// <summary>
		/// Compound item templates are built from the server's modifier schemas, so the element
		/// types on the two sides of the projection differ in name.
		/// </summary>
		IReadOnlyList<ICompoundItemTemplate> IxteMex.Api.V9.IOperationServiceInternal.GetCompoundItemTemplates()
		{
			Log.Trace("Start method GetCompoundItemTemplates");

			var projector = new Projector();
			var result = (
				from entity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IModifierSchema>()
				select projector.CreateFrom(entity)).ToList();

			Log.Trace("End method GetCompoundItemTemplates with " + result);
			return result;
		}

		IReadOnlyList<ICookingPlaceType> IxteMex.Api.V9.IOperationServiceInternal.GetCookingPlaceTypes()
		{
			Log.Trace("Start method GetCookingPlaceTypes");

			var projector = new Projector();
			var result = (
				from entity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICookingPlaceType>()
				select projector.CreateFrom(entity)).ToList();

			Log.Trace("End method GetCookingPlaceTypes with " + result);
			return result;
		}

		/// <summary>
		/// Price categories come from the server's client price categories, not from a type with
		/// the same name as the V9 contract.
		/// </summary>
		IReadOnlyList<IPriceCategory> IxteMex.Api.V9.IOperationServiceInternal.GetPriceCategories()
		{
			Log.Trace("Start method GetPriceCategories");

			var projector = new Projector();
			var result = (
				from entity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IClientPriceCategory>()
				select projector.CreateFrom(entity)).ToList();

			Log.Trace("End method GetPriceCategories with " + result);
			return result;
		}

		/// <summary>
		/// Discount types are read as the base discount type, so every non-deleted discount type
		/// the store returns for that base interface is projected here.
		/// </summary>
		IReadOnlyList<IDiscountType> IxteMex.Api.V9.IOperationServiceInternal.GetDiscountTypes()
		{
			Log.Trace("Start method GetDiscountTypes");

			var projector = new Projector();
			var result = (
				from entity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IBaseDiscountType>()
				select projector.CreateFrom(entity)).ToList();

			Log.Trace("End method GetDiscountTypes with " + result);
			return result;
		}

		IReadOnlyList<IDiscountCard> IxteMex.Api.V9.IOperationServiceInternal.GetDiscountCards()
		{
			Log.Trace("Start method GetDiscountCards");

			var projector = new Projector();
			var result = (
				from entity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDiscountCard>()
				select projector.CreateFrom(entity)).ToList();

			Log.Trace("End method GetDiscountCards with " + result);
			return result;
		}

		/// <summary>
		/// Unlike the other methods, this one reads FrontEntities and calls GetAll rather than
		/// GetAllNotDeleted. Whatever records that source returns are projected as they are, with
		/// no deleted-record filter applied in this method.
		/// </summary>
		IReadOnlyList<IProductStocksList> IxteMex.Api.V9.IOperationServiceInternal.GetProductStocksLists()
		{
			Log.Trace("Start method GetProductStocksLists");

			var projector = new Projector();
			// Each product stocks container becomes one product stocks list in the result, so a
			// store with three containers yields a list of three.
			var result = (
				from entity in ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>()
				select projector.CreateFrom(entity)).ToList();

			Log.Trace("End method GetProductStocksLists with " + result);
			return result;
		}

		/// <summary>
		/// Delivery cancel causes follow the common pattern and come from the non-deleted server
		/// records.
		/// </summary>
		IReadOnlyList<IDeliveryCancelCause> IxteMex.Api.V9.IOperationServiceInternal.GetDeliveryCancelCauses()
		{
			Log.Trace("Start method GetDeliveryCancelCauses");

			var projector = new Projector();
			var result = (
				from entity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>()
				select projector.CreateFrom(entity)).ToList();

			Log.Trace("End method GetDeliveryCancelCauses with " + result);
			return result;
		}

		IReadOnlyList<IRegion> IxteMex.Api.V9.IOperationServiceInternal.GetRegions()
		{
			Log.Trace("Start method GetRegions");

			var projector = new Projector();
			var result = (
				from entity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRegion>()
				select projector.CreateFrom(entity)).ToList();

			Log.Trace("End method GetRegions with " + result);
			return result;
		}

		IReadOnlyList<ICity> IxteMex.Api.V9.IOperationServiceInternal.GetCities()
		{
			Log.Trace("Start method GetCities");

			var projector = new Projector();
			var result = (
				from entity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICity>()
				select projector.CreateFrom(entity)).ToList();

			Log.Trace("End method GetCities with " + result);
			return result;
		}

		IReadOnlyList<IMarketingSource> IxteMex.Api.V9.IOperationServiceInternal.GetMarketingSources()
		{
			Log.Trace("Start method GetMarketingSources");

			var projector = new Projector();
			var result = (
				from entity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMarketingSource>()
				select projector.CreateFrom(entity)).ToList();

			Log.Trace("End method GetMarketingSources with " + result);
			return result;
		}

		/// <summary>
		/// Survey items come from the server's Survey namespace type, which has the same short name
		/// as the V9 ISurveyItem contract. The full name keeps the two apart.
		/// </summary>
		IReadOnlyList<ISurveyItem> IxteMex.Api.V9.IOperationServiceInternal.GetSurveyItems()
		{
			Log.Trace("Start method GetSurveyItems");

			var projector = new Projector();
			var result = (
				from entity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>()
				select projector.CreateFrom(entity)).ToList();

			Log.Trace("End method GetSurveyItems with " + result);
			return result;
		}

		IReadOnlyList<IPaymentType> IxteMex.Api.V9.IOperationServiceInternal.GetPaymentTypes()
		{
			Log.Trace("Start method GetPaymentTypes");

			var projector = new Projector();
			var result = (
				from entity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentType>()
				select projector.CreateFrom(entity)).ToList();

			Log.Trace("End method GetPaymentTypes with " + result);
			return result;
		}

		/// <summary>
		/// Tax categories map one to one from the non-deleted server tax categories.
		/// </summary>
		IReadOnlyList<ITaxCategory> IxteMex.Api.V9.IOperationServiceInternal.GetTaxCategories()
		{
			Log.Trace("Start method GetTaxCategories");

			var projector = new Projector();
			var result = (
				from entity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITaxCategory>()
				select projector.CreateFrom(entity)).ToList();

			Log.Trace("End method GetTaxCategories with " + result);
			return result;
		}

		/// <summary>
		/// Cash register infos are projected from the full server cash register entities, so only
		/// what the Projector copies reaches the caller.
		/// </summary>
		IReadOnlyList<ICashRegisterInfo> IxteMex.Api.V9.IOperationServiceInternal.GetCashRegisterInfos()
		{
			Log.Trace("Start method GetCashRegisterInfos");

			var projector = new Projector();
			var result = (
				from entity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICashRegister>()
				select projector.CreateFrom(entity)).ToList();

			Log.Trace("End method GetCashRegisterInfos with " + result);
			return result;
		}

		/// <summary>
		/// Printing device infos are projected from the server printing device entities in the same
		/// way as the cash register infos.
		/// </summary>
		IReadOnlyList<IPrintingDeviceInfo> IxteMex.Api.V9.IOperationServiceInternal.GetPrintingDeviceInfos()
		{
			Log.Trace("Start method GetPrintingDeviceInfos");

			var projector = new Projector();
			var result = (
				from entity in ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPrintingDevice>()
				select projector.CreateFrom(entity)).ToList();

			// The exit trace appends the list object itself to the message, so the text shows
			// whatever the list's ToString returns rather than the items it holds.
			Log.Trace("End method GetPrintingDeviceInfos with " + result);
			return result;
		}
	}
}
