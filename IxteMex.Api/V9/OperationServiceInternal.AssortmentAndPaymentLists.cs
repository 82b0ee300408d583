/*
 * Each method hands a caller one kind of reference data as a read-only list of API objects. It
 * reads the non-deleted server-side entities of one type from
 * ServiceFactory.Instance.ServerEntities. The exception is GetProductStocksLists, which reads
 * every IProductStocksContainer from FrontEntities. A fresh Projector turns each stored entity
 * into its API counterpart, and the mapped sequence is copied into a list before it is returned.
 * Every method shares the plugin field only for trace messages, and the calls depend on no
 * particular order.
 */
extern alias IxteMexApiV9;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.ProductStocks;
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
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// This is an explicit interface implementation, so it can only be called through
		/// IOperationServiceInternal and not on the class directly.
		/// </summary>
		IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductSizes()
		{
			// The Trace level is checked once and kept in a flag, so the GUID and both
			// interpolated strings are built only when tracing is on. The same flag gates the
			// start and end messages, so they are written together or not at all.
			var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// The GUID ties this call's start and end lines together when several calls overlap in
			// the log. When tracing is off it stays empty, and it is never printed then.
			var traceUid = logEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			if (logEnabled)
				Log.Trace($"Start method GetProductSizes from plugin “{plugin.Name}” ({traceUid})");

			// Each call creates its own Projector, so no mapping state carries over between calls
			// or between the methods of this class.
			var projector = new Projector();
			// Select is lazy, and ToList runs the whole projection here, before the method
			// returns. This makes result.Count the real number of mapped items. If the store holds
			// no such entities, the result is an empty list, not null.
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductSize>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			// The end message is written only when the read and the projection finish without
			// throwing. A start line with no matching end line for the same GUID therefore marks a
			// call that failed.
			if (logEnabled)
				Log.Trace($"End method GetProductSizes from plugin “{plugin.Name}” with {result.Count} items ({traceUid})");
			// The concrete List is returned through the IReadOnlyList interface, so callers get an
			// already-materialised collection with a known Count.
			return result;
		}
		/// <summary>
		/// This follows the same read, project, materialise and log sequence as GetProductSizes,
		/// over the non-deleted product tag entities.
		/// </summary>
		IReadOnlyList<IProductTag> IOperationServiceInternal.GetProductTags()
		{
			var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceUid = logEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			if (logEnabled)
				Log.Trace($"Start method GetProductTags from plugin “{plugin.Name}” ({traceUid})");

			var projector = new Projector();
			// Deleted tags are left out by GetAllNotDeleted, before any projection takes place.
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductTag>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (logEnabled)
				Log.Trace($"End method GetProductTags from plugin “{plugin.Name}” with {result.Count} items ({traceUid})");
			return result;
		}
		/// <summary>
		/// This returns the non-deleted tag groups, mapped one-to-one by the Projector.
		/// </summary>
		IReadOnlyList<IProductTagGroup> IOperationServiceInternal.GetProductTagGroups()
		{
			var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceUid = logEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			if (logEnabled)
				Log.Trace($"Start method GetProductTagGroups from plugin “{plugin.Name}” ({traceUid})");

			var projector = new Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductTagGroup>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (logEnabled)
				Log.Trace($"End method GetProductTagGroups from plugin “{plugin.Name}” with {result.Count} items ({traceUid})");
			return result;
		}
		/// <summary>
		/// The stored type read here is IModifierSchema. The Projector overload chosen for that
		/// type is what produces the ICompoundItemTemplate items in the result.
		/// </summary>
		IReadOnlyList<ICompoundItemTemplate> IOperationServiceInternal.GetCompoundItemTemplates()
		{
			var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceUid = logEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			if (logEnabled)
				Log.Trace($"Start method GetCompoundItemTemplates from plugin “{plugin.Name}” ({traceUid})");

			var projector = new Projector();
			// The element type of the result comes from the CreateFrom overload that matches
			// IModifierSchema.
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IModifierSchema>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (logEnabled)
				Log.Trace($"End method GetCompoundItemTemplates from plugin “{plugin.Name}” with {result.Count} items ({traceUid})");
			return result;
		}
		/// <summary>
		/// This returns the non-deleted cooking place types, each one passed once through the
		/// Projector.
		/// </summary>
		IReadOnlyList<ICookingPlaceType> IOperationServiceInternal.GetCookingPlaceTypes()
		{
			var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceUid = logEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			if (logEnabled)
				Log.Trace($"Start method GetCookingPlaceTypes from plugin “{plugin.Name}” ({traceUid})");

			var projector = new Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICookingPlaceType>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (logEnabled)
				Log.Trace($"End method GetCookingPlaceTypes from plugin “{plugin.Name}” with {result.Count} items ({traceUid})");
			return result;
		}
		/// <summary>
		/// The source type is IClientPriceCategory, and the Projector maps each one to
		/// IPriceCategory.
		/// </summary>
		IReadOnlyList<IPriceCategory> IOperationServiceInternal.GetPriceCategories()
		{
			var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceUid = logEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			if (logEnabled)
				Log.Trace($"Start method GetPriceCategories from plugin “{plugin.Name}” ({traceUid})");

			var projector = new Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IClientPriceCategory>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (logEnabled)
				Log.Trace($"End method GetPriceCategories from plugin “{plugin.Name}” with {result.Count} items ({traceUid})");
			return result;
		}
		/// <summary>
		/// The query asks for IBaseDiscountType, so the list holds whatever GetAllNotDeleted
		/// returns for that type, each mapped to an IDiscountType.
		/// </summary>
		IReadOnlyList<IDiscountType> IOperationServiceInternal.GetDiscountTypes()
		{
			var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceUid = logEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			if (logEnabled)
				Log.Trace($"Start method GetDiscountTypes from plugin “{plugin.Name}” ({traceUid})");

			var projector = new Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IBaseDiscountType>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (logEnabled)
				Log.Trace($"End method GetDiscountTypes from plugin “{plugin.Name}” with {result.Count} items ({traceUid})");
			return result;
		}
		/// <summary>
		/// This returns the non-deleted discount cards, projected one-to-one and logged in the same
		/// way as the other lists.
		/// </summary>
		IReadOnlyList<IDiscountCard> IOperationServiceInternal.GetDiscountCards()
		{
			var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceUid = logEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			if (logEnabled)
				Log.Trace($"Start method GetDiscountCards from plugin “{plugin.Name}” ({traceUid})");

			var projector = new Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDiscountCard>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (logEnabled)
				Log.Trace($"End method GetDiscountCards from plugin “{plugin.Name}” with {result.Count} items ({traceUid})");
			return result;
		}
		/// <summary>
		/// Unlike the other methods, this one reads from FrontEntities and not ServerEntities.
		/// </summary>
		IReadOnlyList<IProductStocksList> IOperationServiceInternal.GetProductStocksLists()
		{
			var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceUid = logEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			if (logEnabled)
				Log.Trace($"Start method GetProductStocksLists from plugin “{plugin.Name}” ({traceUid})");

			var projector = new Projector();
			// GetAll is called here, not GetAllNotDeleted, so no deleted-entity filter is applied
			// at this level. Whatever GetAll returns for IProductStocksContainer is projected as
			// it is.
			var result = ServiceFactory.Instance.FrontEntities.GetAll<IProductStocksContainer>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (logEnabled)
				Log.Trace($"End method GetProductStocksLists from plugin “{plugin.Name}” with {result.Count} items ({traceUid})");
			return result;
		}
		/// <summary>
		/// This returns the non-deleted delivery cancel causes, mapped through the Projector.
		/// </summary>
		IReadOnlyList<IDeliveryCancelCause> IOperationServiceInternal.GetDeliveryCancelCauses()
		{
			var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceUid = logEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			if (logEnabled)
				Log.Trace($"Start method GetDeliveryCancelCauses from plugin “{plugin.Name}” ({traceUid})");

			var projector = new Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (logEnabled)
				Log.Trace($"End method GetDeliveryCancelCauses from plugin “{plugin.Name}” with {result.Count} items ({traceUid})");
			return result;
		}
		/// <summary>
		/// This returns the non-deleted regions. Each region becomes one IRegion, in the order
		/// GetAllNotDeleted yields them.
		/// </summary>
		IReadOnlyList<IRegion> IOperationServiceInternal.GetRegions()
		{
			var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceUid = logEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			if (logEnabled)
				Log.Trace($"Start method GetRegions from plugin “{plugin.Name}” ({traceUid})");

			var projector = new Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRegion>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (logEnabled)
				Log.Trace($"End method GetRegions from plugin “{plugin.Name}” with {result.Count} items ({traceUid})");
			return result;
		}
		/// <summary>
		/// This returns the non-deleted cities, with the same one-to-one projection and trace
		/// bracketing.
		/// </summary>
		IReadOnlyList<ICity> IOperationServiceInternal.GetCities()
		{
			var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceUid = logEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			if (logEnabled)
				Log.Trace($"Start method GetCities from plugin “{plugin.Name}” ({traceUid})");

			var projector = new Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICity>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (logEnabled)
				Log.Trace($"End method GetCities from plugin “{plugin.Name}” with {result.Count} items ({traceUid})");
			return result;
		}
		/// <summary>
		/// This returns the non-deleted marketing sources, projected and materialised before the
		/// end trace reports their count.
		/// </summary>
		IReadOnlyList<IMarketingSource> IOperationServiceInternal.GetMarketingSources()
		{
			var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceUid = logEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			if (logEnabled)
				Log.Trace($"Start method GetMarketingSources from plugin “{plugin.Name}” ({traceUid})");

			var projector = new Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMarketingSource>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (logEnabled)
				Log.Trace($"End method GetMarketingSources from plugin “{plugin.Name}” with {result.Count} items ({traceUid})");
			return result;
		}
		/// <summary>
		/// The source type here comes from the Survey sub-namespace, and the Projector maps it to
		/// the API ISurveyItem.
		/// </summary>
		IReadOnlyList<ISurveyItem> IOperationServiceInternal.GetSurveyItems()
		{
			var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceUid = logEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			if (logEnabled)
				Log.Trace($"Start method GetSurveyItems from plugin “{plugin.Name}” ({traceUid})");

			var projector = new Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (logEnabled)
				Log.Trace($"End method GetSurveyItems from plugin “{plugin.Name}” with {result.Count} items ({traceUid})");
			return result;
		}
		/// <summary>
		/// This returns the non-deleted payment types, one API object for each stored entity.
		/// </summary>
		IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypes()
		{
			var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceUid = logEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			if (logEnabled)
				Log.Trace($"Start method GetPaymentTypes from plugin “{plugin.Name}” ({traceUid})");

			var projector = new Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentType>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (logEnabled)
				Log.Trace($"End method GetPaymentTypes from plugin “{plugin.Name}” with {result.Count} items ({traceUid})");
			return result;
		}
		/// <summary>
		/// This returns the non-deleted tax categories, read, projected and counted in the same way
		/// as the other lists.
		/// </summary>
		IReadOnlyList<ITaxCategory> IOperationServiceInternal.GetTaxCategories()
		{
			var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceUid = logEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			if (logEnabled)
				Log.Trace($"Start method GetTaxCategories from plugin “{plugin.Name}” ({traceUid})");

			var projector = new Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITaxCategory>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (logEnabled)
				Log.Trace($"End method GetTaxCategories from plugin “{plugin.Name}” with {result.Count} items ({traceUid})");
			return result;
		}
		/// <summary>
		/// The stored type read here is ICashRegister. The Projector overload for it produces the
		/// ICashRegisterInfo items in the list.
		/// </summary>
		IReadOnlyList<ICashRegisterInfo> IOperationServiceInternal.GetCashRegisterInfos()
		{
			var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceUid = logEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			if (logEnabled)
				Log.Trace($"Start method GetCashRegisterInfos from plugin “{plugin.Name}” ({traceUid})");

			var projector = new Projector();
			// Each non-deleted cash register yields exactly one ICashRegisterInfo, so the logged
			// count equals the number of registers read.
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICashRegister>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (logEnabled)
				Log.Trace($"End method GetCashRegisterInfos from plugin “{plugin.Name}” with {result.Count} items ({traceUid})");
			// As in every method here, the list returned is the one whose Count was written to the
			// end trace line.
			return result;
		}
	}
}
