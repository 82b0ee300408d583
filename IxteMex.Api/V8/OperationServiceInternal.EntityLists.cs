/*
 * Exposes server-side reference data and front-side entity lists to a plugin as read-only lists of
 * V8 API types. Every method takes the same path: it checks once whether trace logging is on, logs
 * a start line with the plugin name and a trace id, reads all entities of one source type from
 * ServiceFactory.Instance, maps each one through a new Data.Projector, and logs an end line with
 * the item count. Fifteen methods read ServerEntities.GetAllNotDeleted, while GetKitchenOrders and
 * GetProductStocksLists read FrontEntities.GetAll. The methods share only the class's Log and
 * plugin members and need no call order.
 */
extern alias IxteMexApiV8;
namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data.Kitchen;
	using Brarovo.CashServer.Services.Data.ProductStocks;

	internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Returns product tag groups projected from the server's IProductTagGroup entities; an
		/// empty source gives an empty list, not null, because ToList always builds a list.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductTagGroup> IOperationServiceInternal.GetProductTagGroups()
		{
			// The level is read once, so a logging setting changed mid-call cannot produce an end
			// line without a start line, or the reverse.
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// A new Guid is made only when tracing is on; the empty string is never logged,
			// because both log calls sit behind the same flag.
			var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, "Start method GetProductTagGroups from plugin “" + plugin.Name + "” (" + traceId + ")");
			// A new projector is built for each call and is not shared, so nothing it holds
			// carries over between calls.
			var projector = new Data.Projector();
			// Which CreateFrom overload runs is chosen at compile time from the element type, so
			// changing the generic argument here changes the projection used and the element type
			// of the result.
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductTagGroup>()
				.Select(e =>
					projector.CreateFrom(e))
				.ToList();
			// ToList has already run the query in full, so Count is cheap here and the logged
			// number equals the number of items returned.
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, $"End method GetProductTagGroups from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
			// The concrete List is returned through the IReadOnlyList interface; the caller
			// receives a finished snapshot, not a lazy query over the entity store.
			return result;
		}

		/// <summary>
		/// Returns compound item templates, built from the server's IModifierSchema entities rather
		/// than from a type of the same name.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Assortment.ICompoundItemTemplate> IOperationServiceInternal.GetCompoundItemTemplates()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, "Start method GetCompoundItemTemplates from plugin “" + plugin.Name + "” (" + traceId + ")");
			var projector = new Data.Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IModifierSchema>()
				.Select(e =>
					projector.CreateFrom(e))
				.ToList();
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, $"End method GetCompoundItemTemplates from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
			return result;
		}

		/// <summary>
		/// Returns cooking place types projected from the server's ICookingPlaceType entities, with
		/// the same logging and projection steps as the other methods.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Orders.ICookingPlaceType> IOperationServiceInternal.GetCookingPlaceTypes()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, "Start method GetCookingPlaceTypes from plugin “" + plugin.Name + "” (" + traceId + ")");
			var projector = new Data.Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICookingPlaceType>()
				.Select(e =>
					projector.CreateFrom(e))
				.ToList();
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, $"End method GetCookingPlaceTypes from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
			return result;
		}

		/// <summary>
		/// Returns price categories; the source entities are IClientPriceCategory, so each item
		/// comes from a client price category record.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Orders.IPriceCategory> IOperationServiceInternal.GetPriceCategories()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, "Start method GetPriceCategories from plugin “" + plugin.Name + "” (" + traceId + ")");
			var projector = new Data.Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IClientPriceCategory>()
				.Select(e =>
					projector.CreateFrom(e))
				.ToList();
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, $"End method GetPriceCategories from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
			return result;
		}

		/// <summary>
		/// Returns discount types built from IBaseDiscountType entities, so every subtype the store
		/// returns for that base type passes through the same projector overload.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountType> IOperationServiceInternal.GetDiscountTypes()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, "Start method GetDiscountTypes from plugin “" + plugin.Name + "” (" + traceId + ")");
			var projector = new Data.Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IBaseDiscountType>()
				.Select(e =>
					projector.CreateFrom(e))
				.ToList();
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, $"End method GetDiscountTypes from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
			return result;
		}

		/// <summary>
		/// Returns discount cards projected from the server's IDiscountCard entities.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountCard> IOperationServiceInternal.GetDiscountCards()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, "Start method GetDiscountCards from plugin “" + plugin.Name + "” (" + traceId + ")");
			var projector = new Data.Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDiscountCard>()
				.Select(e =>
					projector.CreateFrom(e))
				.ToList();
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, $"End method GetDiscountCards from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
			return result;
		}

		/// <summary>
		/// Returns kitchen orders; unlike the server-side lists above, this one reads front
		/// entities.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Kitchen.IKitchenOrder> IOperationServiceInternal.GetKitchenOrders()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, "Start method GetKitchenOrders from plugin “" + plugin.Name + "” (" + traceId + ")");
			var projector = new Data.Projector();
			// FrontEntities.GetAll is called instead of ServerEntities.GetAllNotDeleted, so no
			// not-deleted filter is applied here. IKitchenOrder is left unqualified and is
			// resolved through the file's using directives, so a new import that brings in another
			// type of that name would make this line ambiguous.
			var result = ServiceFactory.Instance.FrontEntities.GetAll<IKitchenOrder>()
				.Select(e =>
					projector.CreateFrom(e))
				.ToList();
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, $"End method GetKitchenOrders from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
			return result;
		}

		/// <summary>
		/// Returns product stock lists, each projected from one IProductStocksContainer front
		/// entity.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.ProductStocks.IProductStocksList> IOperationServiceInternal.GetProductStocksLists()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, "Start method GetProductStocksLists from plugin “" + plugin.Name + "” (" + traceId + ")");
			var projector = new Data.Projector();
			// This is the second method that reads front entities; IProductStocksContainer is
			// resolved, like IKitchenOrder, through the using directives.
			var result = ServiceFactory.Instance.FrontEntities.GetAll<IProductStocksContainer>()
				.Select(e =>
					projector.CreateFrom(e))
				.ToList();
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, $"End method GetProductStocksLists from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
			return result;
		}

		/// <summary>
		/// Returns delivery cancel causes projected from the server's IDeliveryCancelCause
		/// entities.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Brd.IDeliveryCancelCause> IOperationServiceInternal.GetDeliveryCancelCauses()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, "Start method GetDeliveryCancelCauses from plugin “" + plugin.Name + "” (" + traceId + ")");
			var projector = new Data.Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>()
				.Select(e =>
					projector.CreateFrom(e))
				.ToList();
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, $"End method GetDeliveryCancelCauses from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
			return result;
		}

		/// <summary>
		/// Returns regions projected from the server's IRegion entities.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Brd.IRegion> IOperationServiceInternal.GetRegions()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, "Start method GetRegions from plugin “" + plugin.Name + "” (" + traceId + ")");
			var projector = new Data.Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRegion>()
				.Select(e =>
					projector.CreateFrom(e))
				.ToList();
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, $"End method GetRegions from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
			return result;
		}

		/// <summary>
		/// Returns cities projected from the server's ICity entities. Nothing here links cities to
		/// the regions above; each list is read on its own.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Brd.ICity> IOperationServiceInternal.GetCities()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, "Start method GetCities from plugin “" + plugin.Name + "” (" + traceId + ")");
			var projector = new Data.Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICity>()
				.Select(e =>
					projector.CreateFrom(e))
				.ToList();
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, $"End method GetCities from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
			return result;
		}

		/// <summary>
		/// Returns marketing sources projected from the server's IMarketingSource entities.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Brd.IMarketingSource> IOperationServiceInternal.GetMarketingSources()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, "Start method GetMarketingSources from plugin “" + plugin.Name + "” (" + traceId + ")");
			var projector = new Data.Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMarketingSource>()
				.Select(e =>
					projector.CreateFrom(e))
				.ToList();
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, $"End method GetMarketingSources from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
			return result;
		}

		/// <summary>
		/// Returns survey items; the source type sits in the Data.Survey namespace, unlike the
		/// other server entity types.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Brd.ISurveyItem> IOperationServiceInternal.GetSurveyItems()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, "Start method GetSurveyItems from plugin “" + plugin.Name + "” (" + traceId + ")");
			var projector = new Data.Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>()
				.Select(e =>
					projector.CreateFrom(e))
				.ToList();
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, $"End method GetSurveyItems from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
			return result;
		}

		/// <summary>
		/// Returns payment types projected from the server's IPaymentType entities.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentType> IOperationServiceInternal.GetPaymentTypes()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, "Start method GetPaymentTypes from plugin “" + plugin.Name + "” (" + traceId + ")");
			var projector = new Data.Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentType>()
				.Select(e =>
					projector.CreateFrom(e))
				.ToList();
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, $"End method GetPaymentTypes from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
			return result;
		}

		/// <summary>
		/// Returns tax categories projected from the server's ITaxCategory entities.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Taxes.ITaxCategory> IOperationServiceInternal.GetTaxCategories()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, "Start method GetTaxCategories from plugin “" + plugin.Name + "” (" + traceId + ")");
			var projector = new Data.Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITaxCategory>()
				.Select(e =>
					projector.CreateFrom(e))
				.ToList();
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, $"End method GetTaxCategories from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
			return result;
		}

		/// <summary>
		/// Returns cash register info objects, each projected from one ICashRegister entity, so the
		/// API type and the source type differ in name.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Device.ICashRegisterInfo> IOperationServiceInternal.GetCashRegisterInfos()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, "Start method GetCashRegisterInfos from plugin “" + plugin.Name + "” (" + traceId + ")");
			var projector = new Data.Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICashRegister>()
				.Select(e =>
					projector.CreateFrom(e))
				.ToList();
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, $"End method GetCashRegisterInfos from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
			return result;
		}

		/// <summary>
		/// Returns printing device info objects, each projected from one IPrintingDevice entity.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Device.IPrintingDeviceInfo> IOperationServiceInternal.GetPrintingDeviceInfos()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, "Start method GetPrintingDeviceInfos from plugin “" + plugin.Name + "” (" + traceId + ")");
			var projector = new Data.Projector();
			var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPrintingDevice>()
				.Select(e =>
					projector.CreateFrom(e))
				.ToList();
			if (isTraceEnabled)
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, $"End method GetPrintingDeviceInfos from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
			// As in every method here, an exception from the entity store or the projector leaves
			// the method before the end trace line, so a start line with no matching end line
			// marks a failed call.
			return result;
		}

	}
}
