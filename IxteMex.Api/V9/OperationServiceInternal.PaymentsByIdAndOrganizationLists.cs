/*
 * Gives plugins read access to cash-server entities by id and as lists, each time mapping a server
 * entity to its plugin-facing API type through a Projector. The by-id methods come in pairs: the
 * Try method fetches and projects, and the Get method turns a null result from it into an
 * EntityNotFoundException. The list methods fetch every entity of one kind, project each, and
 * return the results as a materialized list. Every method brackets its work with a start and an
 * end trace line that share one operation id, so the two can be paired in the log. Most reads go
 * to ServerEntities; the cafe session and document lookups read FrontEntities instead.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.Taxes;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Documents;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMex.Api.V9.Data;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Fetches the server marketing source by id from ServerEntities and projects it into the
		/// API interface. Whatever the projector returns for the fetched value is passed back
		/// unchanged, so GetMarketingSourceById relies on a null here to signal absence.
		/// </summary>
		public IMarketingSource TryGetMarketingSourceById(Guid id) {
			// The trace level is checked once and kept in a local. Both the start and end lines
			// then follow the same decision, even if logging is reconfigured during the call.
			var needLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// A fresh GUID per call lets the start and end lines of overlapping calls from
			// different plugins be matched. When tracing is off, no GUID is generated and the id
			// stays empty.
			string operationId = needLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (needLogTrace) {
				Log.Trace($"Start method TryGetMarketingSourceById from plugin “{plugin.Name}” with id=\"{id}\" ({operationId})");
			}
			Brarovo.CashServer.Services.Data.IMarketingSource sourceMarketingSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(id);
			// A new Projector is created for each single lookup; the list methods below create one
			// per call and reuse it for every item.
			IMarketingSource targetMarketingSource = new Projector().CreateFrom(sourceMarketingSource);
			if (needLogTrace) {
				// The end line interpolates the projected object, so its string form appears in
				// the trace.
				Log.Trace($"End method TryGetMarketingSourceById from plugin “{plugin.Name}” with {targetMarketingSource} ({operationId})");
			}
			return targetMarketingSource;
		}

		/// <summary>
		/// Throws only when the Try variant yields null. The exception carries the requested id and
		/// the API interface type, not the server entity type.
		/// </summary>
		public IMarketingSource GetMarketingSourceById(Guid id) => TryGetMarketingSourceById(id) ?? throw new EntityNotFoundException(id, typeof(IMarketingSource));

		/// <summary>
		/// Same fetch, project and trace sequence as TryGetMarketingSourceById, here for server
		/// survey items from ServerEntities.
		/// </summary>
		public ISurveyItem TryGetSurveyItemById(Guid id) {
			var needLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string operationId = needLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (needLogTrace) {
				Log.Trace($"Start method TryGetSurveyItemById from plugin “{plugin.Name}” with id=\"{id}\" ({operationId})");
			}
			Brarovo.CashServer.Services.Data.Survey.ISurveyItem sourceSurveyItem = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(id);
			ISurveyItem targetSurveyItem = new Projector().CreateFrom(sourceSurveyItem);
			if (needLogTrace) {
				Log.Trace($"End method TryGetSurveyItemById from plugin “{plugin.Name}” with {targetSurveyItem} ({operationId})");
			}
			return targetSurveyItem;
		}

		/// <summary>
		/// A null survey item from the Try variant becomes EntityNotFoundException typed with the
		/// API ISurveyItem.
		/// </summary>
		public ISurveyItem GetSurveyItemById(Guid id) => TryGetSurveyItemById(id) ?? throw new EntityNotFoundException(id, typeof(ISurveyItem));

		/// <summary>
		/// Looks up a server payment type in ServerEntities and projects it to the API
		/// IPaymentType.
		/// </summary>
		public IPaymentType TryGetPaymentTypeById(Guid id) {
			var needLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string operationId = needLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (needLogTrace) {
				Log.Trace($"Start method TryGetPaymentTypeById from plugin “{plugin.Name}” with id=\"{id}\" ({operationId})");
			}
			Brarovo.CashServer.Services.Data.IPaymentType sourcePaymentType = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(id);
			IPaymentType targetPaymentType = new Projector().CreateFrom(sourcePaymentType);
			if (needLogTrace) {
				Log.Trace($"End method TryGetPaymentTypeById from plugin “{plugin.Name}” with {targetPaymentType} ({operationId})");
			}
			return targetPaymentType;
		}

		/// <summary>
		/// Null from TryGetPaymentTypeById is turned into EntityNotFoundException for IPaymentType.
		/// </summary>
		public IPaymentType GetPaymentTypeById(Guid id) => TryGetPaymentTypeById(id) ?? throw new EntityNotFoundException(id, typeof(IPaymentType));

		/// <summary>
		/// Looks up a server tax category in ServerEntities and projects it to the API
		/// ITaxCategory.
		/// </summary>
		public ITaxCategory TryGetTaxCategoryById(Guid id) {
			var needLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string operationId = needLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (needLogTrace) {
				Log.Trace($"Start method TryGetTaxCategoryById from plugin “{plugin.Name}” with id=\"{id}\" ({operationId})");
			}
			Brarovo.CashServer.Services.Data.ITaxCategory sourceTaxCategory = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(id);
			ITaxCategory targetTaxCategory = new Projector().CreateFrom(sourceTaxCategory);
			if (needLogTrace) {
				Log.Trace($"End method TryGetTaxCategoryById from plugin “{plugin.Name}” with {targetTaxCategory} ({operationId})");
			}
			return targetTaxCategory;
		}

		/// <summary>
		/// Null from TryGetTaxCategoryById is turned into EntityNotFoundException for ITaxCategory.
		/// </summary>
		public ITaxCategory GetTaxCategoryById(Guid id) => TryGetTaxCategoryById(id) ?? throw new EntityNotFoundException(id, typeof(ITaxCategory));

		/// <summary>
		/// The source type here is the server ICashRegister, while the result is the API
		/// ICashRegisterInfo. The id is therefore a cash register id.
		/// </summary>
		public ICashRegisterInfo TryGetCashRegisterInfoById(Guid id) {
			var needLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string operationId = needLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (needLogTrace) {
				Log.Trace($"Start method TryGetCashRegisterInfoById from plugin “{plugin.Name}” with id=\"{id}\" ({operationId})");
			}
			Brarovo.CashServer.Services.Data.ICashRegister sourceCashRegisterInfo = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(id);
			ICashRegisterInfo targetCashRegisterInfo = new Projector().CreateFrom(sourceCashRegisterInfo);
			if (needLogTrace) {
				Log.Trace($"End method TryGetCashRegisterInfoById from plugin “{plugin.Name}” with {targetCashRegisterInfo} ({operationId})");
			}
			return targetCashRegisterInfo;
		}

		/// <summary>
		/// The exception names ICashRegisterInfo, the API type, even though the lookup was for a
		/// server ICashRegister.
		/// </summary>
		public ICashRegisterInfo GetCashRegisterInfoById(Guid id) => TryGetCashRegisterInfoById(id) ?? throw new EntityNotFoundException(id, typeof(ICashRegisterInfo));

		/// <summary>
		/// Maps a server IPrintingDevice to the API IPrintingDeviceInfo. As with cash registers,
		/// the server and API type names differ.
		/// </summary>
		public IPrintingDeviceInfo TryGetPrintingDeviceInfoById(Guid id) {
			var needLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string operationId = needLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (needLogTrace) {
				Log.Trace($"Start method TryGetPrintingDeviceInfoById from plugin “{plugin.Name}” with id=\"{id}\" ({operationId})");
			}
			Brarovo.CashServer.Services.Data.IPrintingDevice sourcePrintingDeviceInfo = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPrintingDevice>(id);
			IPrintingDeviceInfo targetPrintingDeviceInfo = new Projector().CreateFrom(sourcePrintingDeviceInfo);
			if (needLogTrace) {
				Log.Trace($"End method TryGetPrintingDeviceInfoById from plugin “{plugin.Name}” with {targetPrintingDeviceInfo} ({operationId})");
			}
			return targetPrintingDeviceInfo;
		}

		/// <summary>
		/// Null from TryGetPrintingDeviceInfoById is turned into EntityNotFoundException for
		/// IPrintingDeviceInfo.
		/// </summary>
		public IPrintingDeviceInfo GetPrintingDeviceInfoById(Guid id) => TryGetPrintingDeviceInfoById(id) ?? throw new EntityNotFoundException(id, typeof(IPrintingDeviceInfo));

		/// <summary>
		/// Unlike the lookups above, this one reads FrontEntities, so cafe sessions are resolved
		/// from that store rather than from ServerEntities.
		/// </summary>
		public ICafeSession TryGetCafeSessionById(Guid id) {
			var needLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string operationId = needLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (needLogTrace) {
				Log.Trace($"Start method TryGetCafeSessionById from plugin “{plugin.Name}” with id=\"{id}\" ({operationId})");
			}
			// FrontEntities is used here; switching it to ServerEntities would change which store
			// answers the lookup.
			Brarovo.CashServer.Services.Data.ICafeSession sourceCafeSession = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(id);
			ICafeSession targetCafeSession = new Projector().CreateFrom(sourceCafeSession);
			if (needLogTrace) {
				Log.Trace($"End method TryGetCafeSessionById from plugin “{plugin.Name}” with {targetCafeSession} ({operationId})");
			}
			return targetCafeSession;
		}

		/// <summary>
		/// Null from TryGetCafeSessionById is turned into EntityNotFoundException for ICafeSession.
		/// </summary>
		public ICafeSession GetCafeSessionById(Guid id) => TryGetCafeSessionById(id) ?? throw new EntityNotFoundException(id, typeof(ICafeSession));

		/// <summary>
		/// Looks up a server waiter team in ServerEntities and projects it to the API IWaiterTeam.
		/// </summary>
		public IWaiterTeam TryGetWaiterTeamById(Guid id) {
			var needLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string operationId = needLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (needLogTrace) {
				Log.Trace($"Start method TryGetWaiterTeamById from plugin “{plugin.Name}” with id=\"{id}\" ({operationId})");
			}
			Brarovo.CashServer.Services.Data.IWaiterTeam sourceWaiterTeam = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IWaiterTeam>(id);
			IWaiterTeam targetWaiterTeam = new Projector().CreateFrom(sourceWaiterTeam);
			if (needLogTrace) {
				Log.Trace($"End method TryGetWaiterTeamById from plugin “{plugin.Name}” with {targetWaiterTeam} ({operationId})");
			}
			return targetWaiterTeam;
		}

		/// <summary>
		/// Null from TryGetWaiterTeamById is turned into EntityNotFoundException for IWaiterTeam.
		/// </summary>
		public IWaiterTeam GetWaiterTeamById(Guid id) => TryGetWaiterTeamById(id) ?? throw new EntityNotFoundException(id, typeof(IWaiterTeam));

		/// <summary>
		/// Reads a server IDocumentEntity from FrontEntities and projects it to the API IDocument.
		/// </summary>
		public IDocument TryGetDocumentById(Guid id) {
			var needLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string operationId = needLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (needLogTrace) {
				Log.Trace($"Start method TryGetDocumentById from plugin “{plugin.Name}” with id=\"{id}\" ({operationId})");
			}
			// Documents, like cafe sessions, come from FrontEntities, not ServerEntities.
			Brarovo.CashServer.Services.Data.Documents.IDocumentEntity sourceDocument = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Documents.IDocumentEntity>(id);
			IDocument targetDocument = new Projector().CreateFrom(sourceDocument);
			if (needLogTrace) {
				Log.Trace($"End method TryGetDocumentById from plugin “{plugin.Name}” with {targetDocument} ({operationId})");
			}
			return targetDocument;
		}

		/// <summary>
		/// Null from TryGetDocumentById is turned into EntityNotFoundException for IDocument.
		/// </summary>
		public IDocument GetDocumentById(Guid id) => TryGetDocumentById(id) ?? throw new EntityNotFoundException(id, typeof(IDocument));

		/// <summary>
		/// This is an explicit interface implementation, so it is reachable only through
		/// IOperationServiceInternal. Unlike the by-id lookups, it returns the list directly, with
		/// no null result and no exception for an empty store.
		/// </summary>
		IReadOnlyList<IRole> IOperationServiceInternal.GetRoles() {
			var needLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string operationId = needLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (needLogTrace) {
				Log.Trace($"Start method GetRoles from plugin “{plugin.Name}” ({operationId})");
			}
			// One projector instance is shared by every element projected in this call.
			var projector = new Projector();
			// ToList forces the fetch and every projection to run here. That keeps the count in
			// the end trace line accurate and stops later enumeration from re-reading the store.
			// When there are no matching roles, the result is an empty list and the trace reports
			// 0 items.
			var resultList = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRole>().Select(e => projector.CreateFrom(e)).ToList();
			if (needLogTrace) {
				Log.Trace($"End method GetRoles from plugin “{plugin.Name}” with {resultList.Count} items ({operationId})");
			}
			return resultList;
		}

		/// <summary>
		/// Returns all restaurant sections that GetAllNotDeleted yields from ServerEntities, each
		/// projected to IRestaurantSection.
		/// </summary>
		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetRestaurantSections() {
			var needLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string operationId = needLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (needLogTrace) {
				Log.Trace($"Start method GetRestaurantSections from plugin “{plugin.Name}” ({operationId})");
			}
			var projector = new Projector();
			// The list is materialized before the end trace, so the logged count equals the size
			// of the returned list.
			var resultList = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRestaurantSection>().Select(e => projector.CreateFrom(e)).ToList();
			if (needLogTrace) {
				Log.Trace($"End method GetRestaurantSections from plugin “{plugin.Name}” with {resultList.Count} items ({operationId})");
			}
			return resultList;
		}

		/// <summary>
		/// Restaurant terminal groups are read as the server IGroup type and projected to the API
		/// ITerminalsGroup.
		/// </summary>
		IReadOnlyList<ITerminalsGroup> IOperationServiceInternal.GetTerminalsGroups() {
			var needLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string operationId = needLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (needLogTrace) {
				Log.Trace($"Start method GetTerminalsGroups from plugin “{plugin.Name}” ({operationId})");
			}
			var projector = new Projector();
			// The server type is IGroup, so a search for a terminals-group server type will not
			// find this query.
			var resultList = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IGroup>().Select(e => projector.CreateFrom(e)).ToList();
			if (needLogTrace) {
				Log.Trace($"End method GetTerminalsGroups from plugin “{plugin.Name}” with {resultList.Count} items ({operationId})");
			}
			return resultList;
		}

		/// <summary>
		/// Returns the order types yielded by GetAllNotDeleted; GetDeletedOrderTypes below covers
		/// the deleted ones.
		/// </summary>
		IReadOnlyList<IOrderType> IOperationServiceInternal.GetOrderTypes() {
			var needLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string operationId = needLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (needLogTrace) {
				Log.Trace($"Start method GetOrderTypes from plugin “{plugin.Name}” ({operationId})");
			}
			var projector = new Projector();
			var resultList = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IOrderType>().Select(e => projector.CreateFrom(e)).ToList();
			if (needLogTrace) {
				Log.Trace($"End method GetOrderTypes from plugin “{plugin.Name}” with {resultList.Count} items ({operationId})");
			}
			return resultList;
		}
		
		/// <summary>
		/// This is the only list method here that uses GetAll and keeps entities whose Deleted flag
		/// is set. It returns the inverse selection of the other list methods.
		/// </summary>
		IReadOnlyList<IOrderType> IOperationServiceInternal.GetDeletedOrderTypes() {
			var needLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string operationId = needLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (needLogTrace) {
				Log.Trace($"Start method GetDeletedOrderTypes from plugin “{plugin.Name}” ({operationId})");
			}
			var projector = new Projector();
			var resultList =
					ServiceFactory.Instance.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IOrderType>().Where(e => e.Deleted).Select(e => projector.CreateFrom(e)).ToList();
			if (needLogTrace) {
				Log.Trace($"End method GetDeletedOrderTypes from plugin “{plugin.Name}” with {resultList.Count} items ({operationId})");
			}
			return resultList;
		}

		/// <summary>
		/// Projects each product group from GetAllNotDeleted into IProductGroup, with one projector
		/// for the whole call.
		/// </summary>
		IReadOnlyList<IProductGroup> IOperationServiceInternal.GetProductGroups() {
			var needLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string operationId = needLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (needLogTrace) {
				Log.Trace($"Start method GetProductGroups from plugin “{plugin.Name}” ({operationId})");
			}
			var projector = new Projector();
			var resultList = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>().Select(e => projector.CreateFrom(e)).ToList();
			if (needLogTrace) {
				Log.Trace($"End method GetProductGroups from plugin “{plugin.Name}” with {resultList.Count} items ({operationId})");
			}
			return resultList;
		}

		/// <summary>
		/// Projects each product category from GetAllNotDeleted into IProductCategory, following
		/// the same trace and materialization pattern.
		/// </summary>
		IReadOnlyList<IProductCategory> IOperationServiceInternal.GetProductCategories() {
			var needLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string operationId = needLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (needLogTrace) {
				Log.Trace($"Start method GetProductCategories from plugin “{plugin.Name}” ({operationId})");
			}
			var projector = new Projector();
			var resultList = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductCategory>().Select(e => projector.CreateFrom(e)).ToList();
			if (needLogTrace) {
				Log.Trace($"End method GetProductCategories from plugin “{plugin.Name}” with {resultList.Count} items ({operationId})");
			}
			return resultList;
		}

		/// <summary>
		/// Projects each product item category from GetAllNotDeleted into IProductItemCategory;
		/// this is a distinct server type from the product category.
		/// </summary>
		IReadOnlyList<IProductItemCategory> IOperationServiceInternal.GetProductItemCategories() {
			var needLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string operationId = needLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (needLogTrace) {
				Log.Trace($"Start method GetProductItemCategories from plugin “{plugin.Name}” ({operationId})");
			}
			var projector = new Projector();
			var resultList = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductItemCategory>().Select(e => projector.CreateFrom(e)).ToList();
			if (needLogTrace) {
				Log.Trace($"End method GetProductItemCategories from plugin “{plugin.Name}” with {resultList.Count} items ({operationId})");
			}
			return resultList;
		}

		/// <summary>
		/// Projects each product scale from GetAllNotDeleted into IProductScale.
		/// </summary>
		IReadOnlyList<IProductScale> IOperationServiceInternal.GetProductScales() {
			var needLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string operationId = needLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (needLogTrace) {
				Log.Trace($"Start method GetProductScales from plugin “{plugin.Name}” ({operationId})");
			}
			var projector = new Projector();
			var resultList = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductScale>().Select(e => projector.CreateFrom(e)).ToList();
			if (needLogTrace) {
				Log.Trace($"End method GetProductScales from plugin “{plugin.Name}” with {resultList.Count} items ({operationId})");
			}
			return resultList;
		}

		/// <summary>
		/// Projects each measuring unit from GetAllNotDeleted into IMeasuringUnit. As in every list
		/// method, the end trace reports the number of projected items.
		/// </summary>
		IReadOnlyList<IMeasuringUnit> IOperationServiceInternal.GetMeasuringUnits() {
			var needLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string operationId = needLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (needLogTrace) {
				Log.Trace($"Start method GetMeasuringUnits from plugin “{plugin.Name}” ({operationId})");
			}
			var projector = new Projector();
			var resultList = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMeasuringUnit>().Select(e => projector.CreateFrom(e)).ToList();
			if (needLogTrace) {
				Log.Trace($"End method GetMeasuringUnits from plugin “{plugin.Name}” with {resultList.Count} items ({operationId})");
			}
			return resultList;
		}
	}
}
