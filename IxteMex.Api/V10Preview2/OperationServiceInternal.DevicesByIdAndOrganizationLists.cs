extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Attributes;
using IxteMex.Api.Extensions;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Payments;

using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMexApiV10::IxteMex.Api.Data.Documents;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Taxes;
using IxteMexApiV10::IxteMex.Api.UI;

namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	/// <summary>
	/// Each lookup pair follows one rule. The TryGet method returns whatever the projector makes of
	/// the stored entity. The Get method turns a null result into an EntityNotFoundException that
	/// carries the requested id and the public interface type.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		#region entities

		#region Payments

		/// <summary>
		/// Попытаться получить тип платежа по идентификатору
		/// </summary>
		/// <param name="id">Идентификатор типа платежа</param>
		/// <returns>Тип платежа</returns>
		public IPaymentType TryGetPaymentTypeById(Guid id) {
			// The logger is read once so that the start and end traces use the same instance.
			log4net.ILog logger = Log;
			logger.Trace("Start method TryGetPaymentTypeById with " + id);
			// Payment types are read from ServerEntities. Cafe sessions and documents are the only
			// lookups here that use FrontEntities.
			var entity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(id);
			// The entity from TryGet goes straight to the projector with no null check. Whatever
			// the projector returns for a missing entity becomes this method's result, so the Get
			// wrapper depends on it staying null.
			var result = new Data.Projector().CreateFrom(entity);
			// The result is concatenated into the message, so a null result logs as an empty
			// suffix rather than throwing.
			logger.Trace("End method TryGetPaymentTypeById with " + result);
			return result;
		}

		/// <summary>
		/// Получить тип платежа по идентификатору
		/// </summary>
		/// <param name="id">Идентификатор типа платежа</param>
		/// <returns>Тип платежа</returns>
		public IPaymentType GetPaymentTypeById(Guid id) {
			// The ?? operator throws only when the Try method yields null. A non-null projection
			// is returned as is, with no further check.
			return TryGetPaymentTypeById(id) ?? throw new EntityNotFoundException(id, typeof(IPaymentType));
		}

		#endregion

		#region Taxes

		/// <summary>
		/// Попытаться получить категорию налога по идентификатору
		/// </summary>
		/// <param name="id">Идентификатор категории налога</param>
		/// <returns>Категория налога</returns>
		public ITaxCategory TryGetTaxCategoryById(Guid id) {
			log4net.ILog logger = Log;
			logger.Trace("Start method TryGetTaxCategoryById with " + id);
			// Tax categories come from ServerEntities, the same store as payment types.
			var entity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(id);
			var result = new Data.Projector().CreateFrom(entity);
			logger.Trace("End method TryGetTaxCategoryById with " + result);
			return result;
		}

		/// <summary>
		/// Получить категорию налога по идентификатору
		/// </summary>
		/// <param name="id">Идентификатор категории налога</param>
		/// <returns>Категория налога</returns>
		public ITaxCategory GetTaxCategoryById(Guid id) {
			// The exception names ITaxCategory, the public type, not the CashServer entity type
			// that was queried.
			return TryGetTaxCategoryById(id) ?? throw new EntityNotFoundException(id, typeof(ITaxCategory));
		}

		#endregion

		#region Device

		/// <summary>
		/// Попытаться получить данные кассы ресторана по идентификатору
		/// </summary>
		/// <param name="id">Идентификатор кассы ресторана</param>
		/// <returns>Данные кассы ресторана</returns>
		public ICashRegisterInfo TryGetCashRegisterInfoById(Guid id) {
			log4net.ILog logger = Log;
			logger.Trace("Start method TryGetCashRegisterInfoById with " + id);
			// The stored entity type is ICashRegister, but it is projected to the public
			// ICashRegisterInfo.
			var entity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(id);
			var result = new Data.Projector().CreateFrom(entity);
			logger.Trace("End method TryGetCashRegisterInfoById with " + result);
			return result;
		}

		/// <summary>
		/// Получить данные кассы ресторана по идентификатору
		/// </summary>
		/// <param name="id">Идентификатор кассы ресторана</param>
		/// <returns>Данные кассы ресторана</returns>
		public ICashRegisterInfo GetCashRegisterInfoById(Guid id) {
			return TryGetCashRegisterInfoById(id) ?? throw new EntityNotFoundException(id, typeof(ICashRegisterInfo));
		}

		/// <summary>
		/// Попытаться получить данные печатного устройства по идентификатору
		/// </summary>
		/// <param name="id">Идентификатор печатного устройства</param>
		/// <returns>Данные печатного устройства</returns>
		public IPrintingDeviceInfo TryGetPrintingDeviceInfoById(Guid id) {
			log4net.ILog logger = Log;
			logger.Trace("Start method TryGetPrintingDeviceInfoById with " + id);
			var entity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPrintingDevice>(id);
			// The stored IPrintingDevice is projected to IPrintingDeviceInfo, so callers get the
			// projected shape and not the server entity.
			var result = new Data.Projector().CreateFrom(entity);
			logger.Trace("End method TryGetPrintingDeviceInfoById with " + result);
			return result;
		}

		/// <summary>
		/// Получить данные печатного устройства по идентификатору
		/// </summary>
		/// <param name="id">Идентификатор печатного устройства</param>
		/// <returns>Данные печатного устройства</returns>
		public IPrintingDeviceInfo GetPrintingDeviceInfoById(Guid id) {
			return TryGetPrintingDeviceInfoById(id) ?? throw new EntityNotFoundException(id, typeof(IPrintingDeviceInfo));
		}

		/// <summary>
		/// Попытаться получить кафе-смену по идентификатору
		/// </summary>
		/// <param name="id">Идентификатор кафе-смены</param>
		/// <returns>Кафе-смена</returns>
		public ICafeSession TryGetCafeSessionById(Guid id) {
			log4net.ILog logger = Log;
			logger.Trace("Start method TryGetCafeSessionById with " + id);
			// Cafe sessions are read from FrontEntities, not ServerEntities. Moving this lookup to
			// the other store would change where sessions are looked up.
			var entity = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(id);
			var result = new Data.Projector().CreateFrom(entity);
			logger.Trace("End method TryGetCafeSessionById with " + result);
			return result;
		}

		/// <summary>
		/// Получить кафе-смену по идентификатору
		/// </summary>
		/// <param name="id">Идентификатор кафе-смены</param>
		/// <returns>Кафе-смена</returns>
		public ICafeSession GetCafeSessionById(Guid id) {
			return TryGetCafeSessionById(id) ?? throw new EntityNotFoundException(id, typeof(ICafeSession));
		}

		/// <summary>
		/// Попытаться получить команду официантов по идентификатору
		/// </summary>
		/// <param name="id">Идентификатор команды официантов</param>
		/// <returns>Команда официантов</returns>
		public IWaiterTeam TryGetWaiterTeamById(Guid id) {
			log4net.ILog logger = Log;
			logger.Trace("Start method TryGetWaiterTeamById with " + id);
			// Waiter teams are read from ServerEntities, even though they sit in the Device region
			// next to the front-side cafe session lookup.
			var entity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IWaiterTeam>(id);
			var result = new Data.Projector().CreateFrom(entity);
			logger.Trace("End method TryGetWaiterTeamById with " + result);
			return result;
		}

		/// <summary>
		/// Получить команду официантов по идентификатору
		/// </summary>
		/// <param name="id">Идентификатор команды официантов</param>
		/// <returns>Команда официантов</returns>
		public IWaiterTeam GetWaiterTeamById(Guid id) {
			return TryGetWaiterTeamById(id) ?? throw new EntityNotFoundException(id, typeof(IWaiterTeam));
		}
		#endregion

		#region Documents

		/// <summary>
		/// Попытаться получить документ по идентификатору
		/// </summary>
		/// <param name="id">Идентификатор документа</param>
		/// <returns>Документ</returns>
		public IDocument TryGetDocumentById(Guid id) {
			log4net.ILog logger = Log;
			logger.Trace("Start method TryGetDocumentById with " + id);
			// Documents are read from FrontEntities as IDocumentEntity and projected to the public
			// IDocument.
			var entity = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Documents.IDocumentEntity>(id);
			var result = new Data.Projector().CreateFrom(entity);
			logger.Trace("End method TryGetDocumentById with " + result);
			return result;
		}

		/// <summary>
		/// Получить документ по идентификатору
		/// </summary>
		/// <param name="id">Идентификатор документа</param>
		/// <returns>Документ</returns>
		public IDocument GetDocumentById(Guid id) {
			return TryGetDocumentById(id) ?? throw new EntityNotFoundException(id, typeof(IDocument));
		}

		#endregion
		#endregion

		/// <summary>
		/// The list methods below are explicit interface implementations, so they can be called
		/// only through IOperationServiceInternal. One projector instance is shared by every
		/// element of a call.
		/// </summary>
		IReadOnlyList<IRole> IOperationServiceInternal.GetRoles() {
			Log.Trace("Start method GetRoles");
			Data.Projector projector = new Data.Projector();
			// GetAllNotDeleted leaves out deleted roles. ToList runs the projection now, so the
			// returned list is fixed and does not enumerate the store again later.
			var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRole>().Select((e) => projector.CreateFrom(e)).ToList();
			// Concatenating a List logs its type name, not its elements.
			Log.Trace("End method GetRoles with " + result);
			return result;
		}
			IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetRestaurantSections() {
			Log.Trace("Start method GetRestaurantSections");
			Data.Projector projector = new Data.Projector();
			var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRestaurantSection>().Select((e) => projector.CreateFrom(e)).ToList();
			Log.Trace("End method GetRestaurantSections with " + result);
			return result;
		}
			IReadOnlyList<ITerminalsGroup> IOperationServiceInternal.GetTerminalsGroups() {
			Log.Trace("Start method GetTerminalsGroups");
			Data.Projector projector = new Data.Projector();
			// Terminal groups are stored as IGroup and projected to ITerminalsGroup.
			var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IGroup>().Select((e) => projector.CreateFrom(e)).ToList();
			Log.Trace("End method GetTerminalsGroups with " + result);
			return result;
		}
		// Built from OperationServiceInternal.OrderTypeAndProductLists (GetOrderTypes ... GetCompoundItemTemplates): this copy stays out of the build.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_ORDER_TYPE_AND_PRODUCT_LISTS
			IReadOnlyList<IOrderType> IOperationServiceInternal.GetOrderTypes() {
			Log.Trace("Start method GetOrderTypes");
			Data.Projector projector = new Data.Projector();
			// Only order types that are not deleted are returned here. GetDeletedOrderTypes
			// returns the complement.
			var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IOrderType>().Select((e) => projector.CreateFrom(e)).ToList();
			Log.Trace("End method GetOrderTypes with " + result);
			return result;
		}
			IReadOnlyList<IOrderType> IOperationServiceInternal.GetDeletedOrderTypes() {
			Log.Trace("Start method GetDeletedOrderTypes");
			Data.Projector projector = new Data.Projector();
			// This method uses GetAll with a Deleted filter instead of GetAllNotDeleted. Together
			// with GetOrderTypes it covers every stored order type exactly once. If nothing is
			// deleted, the list is empty.
			var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IOrderType>().Where((e) => e.Deleted).Select((e) => projector.CreateFrom(e)).ToList();
			Log.Trace("End method GetDeletedOrderTypes with " + result);
			return result;
		}
			IReadOnlyList<IProductGroup> IOperationServiceInternal.GetProductGroups() {
			Log.Trace("Start method GetProductGroups");
			Data.Projector projector = new Data.Projector();
			// Product catalogue lists, from here down to the measuring units, sizes and tags, all
			// skip deleted entries and are projected eagerly with ToList.
			var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>().Select((e) => projector.CreateFrom(e)).ToList();
			Log.Trace("End method GetProductGroups with " + result);
			return result;
		}
			IReadOnlyList<IProductCategory> IOperationServiceInternal.GetProductCategories() {
			Log.Trace("Start method GetProductCategories");
			Data.Projector projector = new Data.Projector();
			var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductCategory>().Select((e) => projector.CreateFrom(e)).ToList();
			Log.Trace("End method GetProductCategories with " + result);
			return result;
		}
			IReadOnlyList<IProductItemCategory> IOperationServiceInternal.GetProductItemCategories() {
			Log.Trace("Start method GetProductItemCategories");
			Data.Projector projector = new Data.Projector();
			var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductItemCategory>().Select((e) => projector.CreateFrom(e)).ToList();
			Log.Trace("End method GetProductItemCategories with " + result);
			return result;
		}
			IReadOnlyList<IProductScale> IOperationServiceInternal.GetProductScales() {
			Log.Trace("Start method GetProductScales");
			Data.Projector projector = new Data.Projector();
			var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductScale>().Select((e) => projector.CreateFrom(e)).ToList();
			Log.Trace("End method GetProductScales with " + result);
			return result;
		}
			IReadOnlyList<IMeasuringUnit> IOperationServiceInternal.GetMeasuringUnits() {
			Log.Trace("Start method GetMeasuringUnits");
			Data.Projector projector = new Data.Projector();
			var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMeasuringUnit>().Select((e) => projector.CreateFrom(e)).ToList();
			Log.Trace("End method GetMeasuringUnits with " + result);
			return result;
		}
			IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductSizes() {
			Log.Trace("Start method GetProductSizes");
			Data.Projector projector = new Data.Projector();
			var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductSize>().Select((e) => projector.CreateFrom(e)).ToList();
			Log.Trace("End method GetProductSizes with " + result);
			return result;
		}
			IReadOnlyList<IProductTag> IOperationServiceInternal.GetProductTags() {
			Log.Trace("Start method GetProductTags");
			Data.Projector projector = new Data.Projector();
			var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductTag>().Select((e) => projector.CreateFrom(e)).ToList();
			Log.Trace("End method GetProductTags with " + result);
			return result;
		}
			IReadOnlyList<IProductTagGroup> IOperationServiceInternal.GetProductTagGroups() {
			Log.Trace("Start method GetProductTagGroups");
			Data.Projector projector = new Data.Projector();
			var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductTagGroup>().Select((e) => projector.CreateFrom(e)).ToList();
			Log.Trace("End method GetProductTagGroups with " + result);
			return result;
		}
			IReadOnlyList<ICompoundItemTemplate> IOperationServiceInternal.GetCompoundItemTemplates() {
			Log.Trace("Start method GetCompoundItemTemplates");
			Data.Projector projector = new Data.Projector();
			// Compound item templates are projected from stored IModifierSchema entities. The
			// public name and the stored type differ, and only schemas that are not deleted are
			// included.
			var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IModifierSchema>().Select((e) => projector.CreateFrom(e)).ToList();
			Log.Trace("End method GetCompoundItemTemplates with " + result);
			return result;
		}
#endif
	}
}
