/*
 * Exposes four remote operations on client price categories: create, generate the next code, set
 * the deleted flag on a group of categories, and update. The constructor builds one
 * RemoteMethodCaller per operation, naming the remote service and method and registering each
 * parameter by name and type. Every public method packs its arguments into an object array in that
 * registered order and passes it to the matching caller. Each operation comes in three forms: one
 * returns an IServiceMethodCall, one takes error and result callbacks, and one returns a Task with
 * optional state and timeout.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;

namespace Brarovo.Data.V3 {

	#pragma warning disable 1591, 612

	/// <summary>
	/// Holds no state beyond the four readonly callers, which are set in the constructor and only
	/// read afterwards by the twelve public methods.
	/// </summary>
	internal class ClientPriceCategoryService : IClientPriceCategoryService {
		internal ClientPriceCategoryService() {
			// The argument names and types registered here must line up with the object arrays
			// built below. createCategory takes one argument: a ByValue-wrapped category.
			createCategoryCaller = new RemoteMethodCaller("ClientPriceCategoryService", "createCategory");
			createCategoryCaller.AddArg("category", typeof(Brarovo.Framework.Data.ByValue<Brarovo.Data.V3.ClientPriceCategory>));
			// No arguments are registered here, which matches the empty arrays passed by all three
			// GenerateNextCode overloads.
			generateNextCodeCaller = new RemoteMethodCaller("ClientPriceCategoryService", "generateNextCode");
			setCategoriesDeletedCaller = new RemoteMethodCaller("ClientPriceCategoryService", "setCategoriesDeleted");
			// Registered in the order categories, then deleted, so the arrays in every
			// SetCategoriesDeleted overload must keep that order.
			setCategoriesDeletedCaller.AddArg("categories", typeof(System.Collections.Generic.ICollection<Brarovo.Data.V3.ClientPriceCategory>));
			setCategoriesDeletedCaller.AddArg("deleted", typeof(bool));
			updateCategoryCaller = new RemoteMethodCaller("ClientPriceCategoryService", "updateCategory");
			updateCategoryCaller.AddArg("category", typeof(Brarovo.Framework.Data.ByValue<Brarovo.Data.V3.ClientPriceCategory>));
		}
		
		public IServiceMethodCall<Brarovo.Data.V3.ClientPriceCategory> CreateCategory(Brarovo.Framework.Data.ByValue<Brarovo.Data.V3.ClientPriceCategory> category) {
			// The single array element lines up with the one argument registered for
			// createCategory.
			return createCategoryCaller.CreateCall<Brarovo.Data.V3.ClientPriceCategory>(new object[]{category});
		}
		
		public IServiceMethodCall<string> GenerateNextCode() {
			return generateNextCodeCaller.CreateCall<string>(new object[]{});
		}
		
		public IServiceMethodCall<object> SetCategoriesDeleted(System.Collections.Generic.ICollection<Brarovo.Data.V3.ClientPriceCategory> categories, bool deleted) {
			// The result is typed as object. The callback form of this operation uses a
			// parameterless Action and the non-generic CallAsync, so no typed result is read.
			return setCategoriesDeletedCaller.CreateCall<object>(new object[]{categories, deleted});
		}
		
		public IServiceMethodCall<Brarovo.Data.V3.ClientPriceCategory> UpdateCategory(Brarovo.Framework.Data.ByValue<Brarovo.Data.V3.ClientPriceCategory> category) {
			return updateCategoryCaller.CreateCall<Brarovo.Data.V3.ClientPriceCategory>(new object[]{category});
		}
		
		public void CreateCategory(Brarovo.Framework.Data.ByValue<Brarovo.Data.V3.ClientPriceCategory> category, AsyncErrorHandler errorHandler, System.Action<Brarovo.Data.V3.ClientPriceCategory> resultHandler) {
			// CallAsync takes the result handler before the error handler, the reverse of this
			// method's parameter order. The trailing null fills a fourth parameter that these
			// wrappers leave unset.
			createCategoryCaller.CallAsync<Brarovo.Data.V3.ClientPriceCategory>(new object[]{category}, resultHandler, errorHandler, null);
		}
		
		public void GenerateNextCode(AsyncErrorHandler errorHandler, System.Action<string> resultHandler) {
			generateNextCodeCaller.CallAsync<string>(new object[]{}, resultHandler, errorHandler, null);
		}
		
		public void SetCategoriesDeleted(System.Collections.Generic.ICollection<Brarovo.Data.V3.ClientPriceCategory> categories, bool deleted, AsyncErrorHandler errorHandler, System.Action resultHandler) {
			setCategoriesDeletedCaller.CallAsync(new object[]{categories, deleted}, resultHandler, errorHandler, null);
		}
		
		public void UpdateCategory(Brarovo.Framework.Data.ByValue<Brarovo.Data.V3.ClientPriceCategory> category, AsyncErrorHandler errorHandler, System.Action<Brarovo.Data.V3.ClientPriceCategory> resultHandler) {
			updateCategoryCaller.CallAsync<Brarovo.Data.V3.ClientPriceCategory>(new object[]{category}, resultHandler, errorHandler, null);
		}
		
		public Task<Brarovo.Data.V3.ClientPriceCategory> CreateCategory(Brarovo.Framework.Data.ByValue<Brarovo.Data.V3.ClientPriceCategory> category, object asyncState, System.TimeSpan? requestTimeout = null) {
			// Task form: asyncState and requestTimeout are passed to Call unchanged, so leaving
			// the timeout at its null default hands the choice to RemoteMethodCaller.
			return createCategoryCaller.Call<Brarovo.Data.V3.ClientPriceCategory>(new object[]{category}, asyncState, requestTimeout);
		}
		
		public Task<string> GenerateNextCode(object asyncState, System.TimeSpan? requestTimeout = null) {
			return generateNextCodeCaller.Call<string>(new object[]{}, asyncState, requestTimeout);
		}
		
		public Task<object> SetCategoriesDeleted(System.Collections.Generic.ICollection<Brarovo.Data.V3.ClientPriceCategory> categories, bool deleted, object asyncState, System.TimeSpan? requestTimeout = null) {
			return setCategoriesDeletedCaller.Call<object>(new object[]{categories, deleted}, asyncState, requestTimeout);
		}
		
		public Task<Brarovo.Data.V3.ClientPriceCategory> UpdateCategory(Brarovo.Framework.Data.ByValue<Brarovo.Data.V3.ClientPriceCategory> category, object asyncState, System.TimeSpan? requestTimeout = null) {
			return updateCategoryCaller.Call<Brarovo.Data.V3.ClientPriceCategory>(new object[]{category}, asyncState, requestTimeout);
		}
		/// <summary>
		/// One caller per remote method, each assigned only in the constructor.
		/// </summary>
		private readonly RemoteMethodCaller createCategoryCaller;
		
		private readonly RemoteMethodCaller generateNextCodeCaller;
		
		private readonly RemoteMethodCaller setCategoriesDeletedCaller;
		
		private readonly RemoteMethodCaller updateCategoryCaller;
	}

	#pragma warning restore 1591
}
