/*
 * Exposes server-side reference data and product relations to plugins as explicit implementations
 * of IOperationServiceInternal. Each list method reads entities from ServiceFactory.Instance, maps
 * every entity to its API data type through a Projector, and returns a materialized list. The
 * relation methods first resolve the service entity behind an API object, using
 * TryGetRestaurantSectionSource, TryGetProductSource or GetProductSource, and then project one
 * related entity or a related collection. Every method follows the same trace pattern: a start
 * line, an optional early null return, and an end line carrying the result or item count, each
 * tagged with the plugin's name and a per-call operation id.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.V10Preview2.Data;
using CSIRegion = Brarovo.CashServer.Services.Data.IRegion;
using CSICity = Brarovo.CashServer.Services.Data.ICity;
using CSIMarketingSource = Brarovo.CashServer.Services.Data.IMarketingSource;
using CSISurveyItem = Brarovo.CashServer.Services.Data.Survey.ISurveyItem;
using CSIPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using CSITaxCategory = Brarovo.CashServer.Services.Data.ITaxCategory;
using CSICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using CSIPrintingDevice = Brarovo.CashServer.Services.Data.IPrintingDevice;
using CSICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using CSIWaiterTeams = Brarovo.CashServer.Services.Data.IWaiterTeam;
using CSADocuments = Brarovo.CashServer.Services.Data.Documents.IDocumentEntity;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Documents;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Data.Taxes;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region IOperationServiceInternal

		IReadOnlyList<IRegion> IOperationServiceInternal.GetRegions()
		{
			// The level is checked once per call, and the flag gates every log statement below.
			// When tracing is off, no interpolated message strings and no GUID are built.
			bool trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// The GUID links the start and end trace lines of a single call, so interleaved calls
			// from different plugins can be told apart in the log. When tracing is off, the id is
			// never logged, so an empty string is enough.
			var operationId = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace)
				Log.Trace($"Start method GetRegions from plugin “{plugin.Name}” ({operationId})");

			// A new projector is created for each call and shared by every item mapped in the
			// lambda below.
			var projector = new Projector();
			// ToList runs the query before the end trace, so result.Count is known and the caller
			// gets a finished list rather than a deferred query over the entity store. An empty
			// store yields an empty list, not null.
			var result =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CSIRegion>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (trace)
				Log.Trace($"End method GetRegions from plugin “{plugin.Name}” with {result.Count} items ({operationId})");

			return result;
		}

		IReadOnlyList<ICity> IOperationServiceInternal.GetCities()
		{
			// Same flow as GetRegions, applied to city entities.
			bool trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationId = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace)
				Log.Trace($"Start method GetCities from plugin “{plugin.Name}” ({operationId})");

			var projector = new Projector();
			var result =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CSICity>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (trace)
				Log.Trace($"End method GetCities from plugin “{plugin.Name}” with {result.Count} items ({operationId})");

			return result;
		}

		IReadOnlyList<IMarketingSource> IOperationServiceInternal.GetMarketingSources()
		{
			// Same flow as GetRegions, applied to marketing sources.
			bool trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationId = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace)
				Log.Trace($"Start method GetMarketingSources from plugin “{plugin.Name}” ({operationId})");

			var projector = new Projector();
			var result =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CSIMarketingSource>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (trace)
				Log.Trace($"End method GetMarketingSources from plugin “{plugin.Name}” with {result.Count} items ({operationId})");

			return result;
		}

		IReadOnlyList<ISurveyItem> IOperationServiceInternal.GetSurveyItems()
		{
			// Same flow as GetRegions, applied to survey items. The ISurveyItem service type comes
			// from the Survey sub-namespace through the CSISurveyItem alias.
			bool trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationId = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace)
				Log.Trace($"Start method GetSurveyItems from plugin “{plugin.Name}” ({operationId})");

			var projector = new Projector();
			var result =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CSISurveyItem>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (trace)
				Log.Trace($"End method GetSurveyItems from plugin “{plugin.Name}” with {result.Count} items ({operationId})");

			return result;
		}

		IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypes()
		{
			// Same flow as GetRegions, applied to payment types.
			bool trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationId = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace)
				Log.Trace($"Start method GetPaymentTypes from plugin “{plugin.Name}” ({operationId})");

			var projector = new Projector();
			var result =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CSIPaymentType>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (trace)
				Log.Trace($"End method GetPaymentTypes from plugin “{plugin.Name}” with {result.Count} items ({operationId})");

			return result;
		}

		IReadOnlyList<ITaxCategory> IOperationServiceInternal.GetTaxCategories()
		{
			// Same flow as GetRegions, applied to tax categories.
			bool trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationId = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace)
				Log.Trace($"Start method GetTaxCategories from plugin “{plugin.Name}” ({operationId})");

			var projector = new Projector();
			var result =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CSITaxCategory>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (trace)
				Log.Trace($"End method GetTaxCategories from plugin “{plugin.Name}” with {result.Count} items ({operationId})");

			return result;
		}

		IReadOnlyList<ICashRegisterInfo> IOperationServiceInternal.GetCashRegisterInfos()
		{
			// The service type here is a cash register entity, but the projector maps it to the
			// info-level API type ICashRegisterInfo.
			bool trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationId = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace)
				Log.Trace($"Start method GetCashRegisterInfos from plugin “{plugin.Name}” ({operationId})");

			var projector = new Projector();
			var result =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CSICashRegister>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (trace)
				Log.Trace($"End method GetCashRegisterInfos from plugin “{plugin.Name}” with {result.Count} items ({operationId})");

			return result;
		}

		IReadOnlyList<IPrintingDeviceInfo> IOperationServiceInternal.GetPrintingDeviceInfos()
		{
			// As with cash registers, printing device entities are projected to the info-level API
			// type IPrintingDeviceInfo.
			bool trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationId = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace)
				Log.Trace($"Start method GetPrintingDeviceInfos from plugin “{plugin.Name}” ({operationId})");

			var projector = new Projector();
			var result =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CSIPrintingDevice>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (trace)
				Log.Trace($"End method GetPrintingDeviceInfos from plugin “{plugin.Name}” with {result.Count} items ({operationId})");

			return result;
		}

		IReadOnlyList<ICafeSession> IOperationServiceInternal.GetCafeSessions()
		{
			bool trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationId = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace)
				Log.Trace($"Start method GetCafeSessions from plugin “{plugin.Name}” ({operationId})");

			var projector = new Projector();
			// Reads from FrontEntities with GetAll, whereas most other lists read
			// ServerEntities.GetAllNotDeleted, so this call requests no not-deleted filter.
			var result =
				ServiceFactory.Instance.FrontEntities.GetAll<CSICafeSession>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (trace)
				Log.Trace($"End method GetCafeSessions from plugin “{plugin.Name}” with {result.Count} items ({operationId})");

			return result;
		}

		IReadOnlyList<IWaiterTeam> IOperationServiceInternal.GetWaiterTeams()
		{
			// The alias CSIWaiterTeams refers to the singular service type IWaiterTeam, and each
			// entity maps to one IWaiterTeam.
			bool trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationId = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace)
				Log.Trace($"Start method GetWaiterTeams from plugin “{plugin.Name}” ({operationId})");

			var projector = new Projector();
			var result =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CSIWaiterTeams>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (trace)
				Log.Trace($"End method GetWaiterTeams from plugin “{plugin.Name}” with {result.Count} items ({operationId})");

			return result;
		}

		IReadOnlyList<IDocument> IOperationServiceInternal.GetDocuments()
		{
			bool trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationId = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace)
				Log.Trace($"Start method GetDocuments from plugin “{plugin.Name}” ({operationId})");

			var projector = new Projector();
			// Like cafe sessions, documents come from FrontEntities.GetAll, typed through the
			// CSADocuments alias for IDocumentEntity.
			var result =
				ServiceFactory.Instance.FrontEntities.GetAll<CSADocuments>()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (trace)
				Log.Trace($"End method GetDocuments from plugin “{plugin.Name}” with {result.Count} items ({operationId})");

			return result;
		}

		ISectionSchema IOperationServiceInternal.TryGetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection)
		{
			// Returns null, rather than throwing, when the section has no matching service entity.
			// A null argument still throws.
			bool trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationId = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace)
				Log.Trace($"Start method TryGetSectionSchemaByRestaurantSection from plugin “{plugin.Name}” with restaurantSection=\"{restaurantSection?.Id}\" ({operationId})");

			if (restaurantSection == null)
				throw new ArgumentNullException(nameof(restaurantSection));

			// A null here means the API section could not be resolved to a service entity, and the
			// method ends with a null result.
			var serviceEntity = TryGetRestaurantSectionSource(restaurantSection);
			if (serviceEntity == null)
			{
				if (trace)
					Log.Trace($"End method TryGetSectionSchemaByRestaurantSection from plugin “{plugin.Name}” with null ({operationId})");

				return null;
			}

			// The schema comes from the resolved service entity's SectionSchema and is then
			// projected to the API type.
			var result = new Projector().CreateFrom(serviceEntity.SectionSchema);
			if (trace)
				Log.Trace($"End method TryGetSectionSchemaByRestaurantSection from plugin “{plugin.Name}” with {result} ({operationId})");

			return result;
		}

		IProductGroup IOperationServiceInternal.TryGetParentByProduct(IProduct product)
		{
			bool trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationId = trace ? Guid.NewGuid().ToString() : string.Empty;
			// Same structure as TryGetSectionSchemaByRestaurantSection, but the lookup goes from a
			// product to its parent group.
			if (trace)
				Log.Trace($"Start method TryGetParentByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({operationId})");

			if (product == null)
				throw new ArgumentNullException(nameof(product));

			// A product that does not resolve to a service entity produces null instead of an
			// exception.
			var serviceEntity = TryGetProductSource(product);
			if (serviceEntity == null)
			{
				if (trace)
					Log.Trace($"End method TryGetParentByProduct from plugin “{plugin.Name}” with null ({operationId})");

				return null;
			}

			// Projects the resolved entity's Parent as the product group returned to the caller.
			var result = new Projector().CreateFrom(serviceEntity.Parent);
			if (trace)
				Log.Trace($"End method TryGetParentByProduct from plugin “{plugin.Name}” with {result} ({operationId})");

			return result;
		}

		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetIncludedInMenuSectionsByProduct(IProduct product)
		{
			bool trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationId = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace)
				Log.Trace($"Start method GetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({operationId})");

			if (product == null)
				throw new ArgumentNullException(nameof(product));

			// Unlike the Try variant below, this method has no null branch: the entity returned by
			// GetProductSource is used directly to read its menu sections.
			var entity = GetProductSource(product);
			var projector = new Projector();
			// Each section returned by GetIncludedInMenuSections is projected and collected. A
			// product in no sections yields an empty list.
			var result =
				entity.GetIncludedInMenuSections()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (trace)
				Log.Trace($"End method GetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with {result.Count} items ({operationId})");

			return result;
		}

		/// <summary>
		/// The Try variant separates two cases. An unresolved product returns null, while a
		/// resolved product with no sections returns an empty list.
		/// </summary>
		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.TryGetIncludedInMenuSectionsByProduct(IProduct product)
		{
			bool trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationId = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace)
				Log.Trace($"Start method TryGetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({operationId})");

			if (product == null)
				throw new ArgumentNullException(nameof(product));

			// This call uses TryGetProductSource, unlike the non-Try method above, which calls
			// GetProductSource.
			var entity = TryGetProductSource(product);
			if (entity == null)
			{
				if (trace)
					Log.Trace($"End method TryGetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with null ({operationId})");

				return null;
			}

			var projector = new Projector();
			// Same projection as GetIncludedInMenuSectionsByProduct once the entity is known.
			var result =
				entity.GetIncludedInMenuSections()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (trace)
				Log.Trace($"End method TryGetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with {result.Count} items ({operationId})");

			return result;
		}

		IReadOnlyList<IProductSize> IOperationServiceInternal.GetDisabledSizesByProduct(IProduct product)
		{
			bool trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationId = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace)
				Log.Trace($"Start method GetDisabledSizesByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({operationId})");

			if (product == null)
				throw new ArgumentNullException(nameof(product));

			// Like GetIncludedInMenuSectionsByProduct, the entity is resolved with
			// GetProductSource and used without a null branch.
			var entity = GetProductSource(product);
			var projector = new Projector();
			// Only the sizes reported by the entity's GetDisabledSizes are returned, each
			// projected to IProductSize. If that call returns nothing, the result is an empty
			// list.
			var result =
				entity.GetDisabledSizes()
					.Select(e => projector.CreateFrom(e))
					.ToList();

			if (trace)
				Log.Trace($"End method GetDisabledSizesByProduct from plugin “{plugin.Name}” with {result.Count} items ({operationId})");

			return result;
		}

		#endregion
	}
}
