/*
 * Wraps the seven operations of the remote MenuService so client code can call them in three
 * styles. The constructor creates one RemoteMethodCaller per operation, naming the remote service
 * and method and registering each argument's name and type in order; one operation registers no
 * arguments. Each public method builds an object array in the registered order and passes it to
 * the matching caller's CreateCall, CallAsync or Call. Operations whose typed result is object
 * pair with a parameterless Action in the callback style, so they hand no value back.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.AccessNet;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.Framework.SoapNet.Caching;
using System.Threading.Tasks;
using Brarovo.Framework.Security;


namespace Brarovo.Data.V3 {
	/// <summary>
	/// Both the class and its constructor are internal, so outside this assembly it is used only
	/// through IMenuService.
	/// </summary>
	internal class MenuService : IMenuService {
		private readonly RemoteMethodCaller createMenuChangeDocumentsCaller;
		private readonly RemoteMethodCaller getMenuOrdersCaller;
		private readonly RemoteMethodCaller getMenuTemplateCaller;
		private readonly RemoteMethodCaller getMenuTemplatesCaller;
		private readonly RemoteMethodCaller isLimitMenuRightsByDepartmentsCaller;
		private readonly RemoteMethodCaller saveOrUpdateMenuTemplateCaller;
		private readonly RemoteMethodCaller setMenuTemplateDeletedCaller;

		/// <summary>
		/// All seven callers are built here and never reassigned, since the fields are readonly. A
		/// change to any AddArg list must be mirrored in the three overloads of that operation.
		/// </summary>
		internal MenuService() {
			createMenuChangeDocumentsCaller = new RemoteMethodCaller("MenuService", "createMenuChangeDocuments");
			createMenuChangeDocumentsCaller.AddArg("templateId", typeof(Guid?));
			// departmentIds is registered as ICollection<Guid>, so any collection of Guids can be
			// passed, for example a List or a HashSet.
			createMenuChangeDocumentsCaller.AddArg("departmentIds", typeof(ICollection<Guid>));
			createMenuChangeDocumentsCaller.AddArg("beginDate", typeof(DateTime?));
			createMenuChangeDocumentsCaller.AddArg("endDate", typeof(DateTime?));
			createMenuChangeDocumentsCaller.AddArg("deletePreviousMenu", typeof(Boolean));

			getMenuOrdersCaller = new RemoteMethodCaller("MenuService", "getMenuOrders");
			getMenuOrdersCaller.AddArg("changed", typeof(ICollection<MenuChangeField>));
			getMenuOrdersCaller.AddArg("date", typeof(DateTime?));
			getMenuOrdersCaller.AddArg("category", typeof(ClientPriceCategory));

			getMenuTemplateCaller = new RemoteMethodCaller("MenuService", "getMenuTemplate");
			getMenuTemplateCaller.AddArg("templateId", typeof(Guid?));

			getMenuTemplatesCaller = new RemoteMethodCaller("MenuService", "getMenuTemplates");
			getMenuTemplatesCaller.AddArg("dateFrom", typeof(DateTime?));
			getMenuTemplatesCaller.AddArg("dateTo", typeof(DateTime?));

			// No AddArg calls: the remote method takes no arguments, and the overloads below pass
			// an empty object array to match.
			isLimitMenuRightsByDepartmentsCaller = new RemoteMethodCaller("MenuService", "isLimitMenuRightsByDepartments");

			saveOrUpdateMenuTemplateCaller = new RemoteMethodCaller("MenuService", "saveOrUpdateMenuTemplate");
			// The template is registered as ByValue<MenuTemplate>, and the public save methods
			// take that wrapper too, so callers must wrap the template before calling.
			saveOrUpdateMenuTemplateCaller.AddArg("menuTemplate", typeof(ByValue<MenuTemplate>));

			setMenuTemplateDeletedCaller = new RemoteMethodCaller("MenuService", "setMenuTemplateDeleted");
			setMenuTemplateDeletedCaller.AddArg("templateId", typeof(Guid?));
			setMenuTemplateDeletedCaller.AddArg("deleted", typeof(Boolean));
		}

		/// <summary>
		/// Deferred form. Five values go in registration order: templateId, departmentIds,
		/// beginDate, endDate, deletePreviousMenu. The result is typed as object.
		/// </summary>
		public IServiceMethodCall<object> CreateMenuChangeDocuments(Guid? templateId, ICollection<Guid> departmentIds, DateTime? beginDate, DateTime? endDate, bool deletePreviousMenu) {
			return createMenuChangeDocumentsCaller.CreateCall<object>(new object[] { templateId, departmentIds, beginDate, endDate, deletePreviousMenu });
		}

		/// <summary>
		/// The result is a dictionary keyed by MenuOrder, with an ICollection&lt;MenuOrderItem&gt;
		/// for each key. The values changed, date and category are passed in that order.
		/// </summary>
		public IServiceMethodCall<Dictionary<MenuOrder, ICollection<MenuOrderItem>>> GetMenuOrders(ICollection<MenuChangeField> changed, DateTime? date, ClientPriceCategory category) {
			return getMenuOrdersCaller.CreateCall<Dictionary<MenuOrder, ICollection<MenuOrderItem>>>(new object[] { changed, date, category });
		}

		public IServiceMethodCall<MenuTemplate> GetMenuTemplate(Guid? templateId) {
			return getMenuTemplateCaller.CreateCall<MenuTemplate>(new object[] { templateId });
		}

		public IServiceMethodCall<List<MenuTemplate>> GetMenuTemplates(DateTime? dateFrom, DateTime? dateTo) {
			return getMenuTemplatesCaller.CreateCall<List<MenuTemplate>>(new object[] { dateFrom, dateTo });
		}

		/// <summary>
		/// An empty argument array matches the argument-free registration. The result is typed as
		/// bool.
		/// </summary>
		public IServiceMethodCall<bool> IsLimitMenuRightsByDepartments() {
			return isLimitMenuRightsByDepartmentsCaller.CreateCall<bool>(new object[] { });
		}

		public IServiceMethodCall<object> SaveOrUpdateMenuTemplate(ByValue<MenuTemplate> menuTemplate) {
			return saveOrUpdateMenuTemplateCaller.CreateCall<object>(new object[] { menuTemplate });
		}

		public IServiceMethodCall<object> SetMenuTemplateDeleted(Guid? templateId, bool deleted) {
			return setMenuTemplateDeletedCaller.CreateCall<object>(new object[] { templateId, deleted });
		}

		/// <summary>
		/// Callback form. CallAsync receives the result handler before the error handler, the
		/// reverse of this method's parameter order. The parameterless Action means the callback
		/// receives no value.
		/// </summary>
		public void CreateMenuChangeDocuments(Guid? templateId, ICollection<Guid> departmentIds, DateTime? beginDate, DateTime? endDate, bool deletePreviousMenu, AsyncErrorHandler errorHandler, Action resultHandler) {
			createMenuChangeDocumentsCaller.CallAsync(new object[] { templateId, departmentIds, beginDate, endDate, deletePreviousMenu }, resultHandler, errorHandler);
		}

		public void GetMenuOrders(ICollection<MenuChangeField> changed, DateTime? date, ClientPriceCategory category, AsyncErrorHandler errorHandler, Action<Dictionary<MenuOrder, ICollection<MenuOrderItem>>> resultHandler) {
			getMenuOrdersCaller.CallAsync(new object[] { changed, date, category }, resultHandler, errorHandler);
		}

		public void GetMenuTemplate(Guid? templateId, AsyncErrorHandler errorHandler, Action<MenuTemplate> resultHandler) {
			getMenuTemplateCaller.CallAsync(new object[] { templateId }, resultHandler, errorHandler);
		}

		public void GetMenuTemplates(DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<List<MenuTemplate>> resultHandler) {
			getMenuTemplatesCaller.CallAsync(new object[] { dateFrom, dateTo }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Even with no arguments, this builds an empty array, so the caller gets the same shape of
		/// input as every other operation.
		/// </summary>
		public void IsLimitMenuRightsByDepartments(AsyncErrorHandler errorHandler, Action<bool> resultHandler) {
			isLimitMenuRightsByDepartmentsCaller.CallAsync(new object[] { }, resultHandler, errorHandler);
		}

		public void SaveOrUpdateMenuTemplate(ByValue<MenuTemplate> menuTemplate, AsyncErrorHandler errorHandler, Action resultHandler) {
			saveOrUpdateMenuTemplateCaller.CallAsync(new object[] { menuTemplate }, resultHandler, errorHandler);
		}

		public void SetMenuTemplateDeleted(Guid? templateId, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler) {
			setMenuTemplateDeletedCaller.CallAsync(new object[] { templateId, deleted }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Task form. Wraps the same five values and forwards asyncState and the optional
		/// requestTimeout to Call as given. The Task is typed as object.
		/// </summary>
		public Task<object> CreateMenuChangeDocuments(Guid? templateId, ICollection<Guid> departmentIds, DateTime? beginDate, DateTime? endDate, bool deletePreviousMenu, object asyncState, TimeSpan? requestTimeout = null) {
			return createMenuChangeDocumentsCaller.Call<object>(new object[] { templateId, departmentIds, beginDate, endDate, deletePreviousMenu }, asyncState, requestTimeout);
		}

		public Task<Dictionary<MenuOrder, ICollection<MenuOrderItem>>> GetMenuOrders(ICollection<MenuChangeField> changed, DateTime? date, ClientPriceCategory category, object asyncState, TimeSpan? requestTimeout = null) {
			return getMenuOrdersCaller.Call<Dictionary<MenuOrder, ICollection<MenuOrderItem>>>(new object[] { changed, date, category }, asyncState, requestTimeout);
		}

		public Task<MenuTemplate> GetMenuTemplate(Guid? templateId, object asyncState, TimeSpan? requestTimeout = null) {
			return getMenuTemplateCaller.Call<MenuTemplate>(new object[] { templateId }, asyncState, requestTimeout);
		}

		public Task<List<MenuTemplate>> GetMenuTemplates(DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null) {
			return getMenuTemplatesCaller.Call<List<MenuTemplate>>(new object[] { dateFrom, dateTo }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Takes only asyncState and the optional timeout, since the remote method has no arguments
		/// of its own.
		/// </summary>
		public Task<bool> IsLimitMenuRightsByDepartments(object asyncState, TimeSpan? requestTimeout = null) {
			return isLimitMenuRightsByDepartmentsCaller.Call<bool>(new object[] { }, asyncState, requestTimeout);
		}

		public Task<object> SaveOrUpdateMenuTemplate(ByValue<MenuTemplate> menuTemplate, object asyncState, TimeSpan? requestTimeout = null) {
			return saveOrUpdateMenuTemplateCaller.Call<object>(new object[] { menuTemplate }, asyncState, requestTimeout);
		}

		/// <summary>
		/// templateId and deleted are packed in registration order. The Task result is typed as
		/// object.
		/// </summary>
		public Task<object> SetMenuTemplateDeleted(Guid? templateId, bool deleted, object asyncState, TimeSpan? requestTimeout = null) {
			return setMenuTemplateDeletedCaller.Call<object>(new object[] { templateId, deleted }, asyncState, requestTimeout);
		}
	}
}
