/*
 * Declares the service contract for cash-flow categories: create, update, and set or clear the
 * deleted flag on many categories at once. Each comes in IServiceMethodCall, callback and Task
 * forms.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public interface ICashFlowService
    {
		/// <summary>
		/// Create and update both take the category in a ByValue wrapper and return a
		/// CashFlowCategory.
		/// </summary>
		IServiceMethodCall<CashFlowCategory> CreateCashFlowCategory(ByValue<CashFlowCategory> categoryByValue);
		void CreateCashFlowCategory(ByValue<CashFlowCategory> categoryByValue, AsyncErrorHandler errorHandler, Action<CashFlowCategory> resultHandler);
		Task<CashFlowCategory> CreateCashFlowCategory(ByValue<CashFlowCategory> categoryByValue, object asyncState, TimeSpan? requestTimeout = null);

		IServiceMethodCall<CashFlowCategory> UpdateCashFlowCategory(ByValue<CashFlowCategory> categoryByValue);
		void UpdateCashFlowCategory(ByValue<CashFlowCategory> categoryByValue, AsyncErrorHandler errorHandler, Action<CashFlowCategory> resultHandler);
		Task<CashFlowCategory> UpdateCashFlowCategory(ByValue<CashFlowCategory> categoryByValue, object asyncState, TimeSpan? requestTimeout = null);

		/// <summary>
		/// One deleted value applies to the whole collection, and no result is returned.
		/// </summary>
		IServiceMethodCall<object> SetCashFlowCategoriesDeleted(ICollection<CashFlowCategory> categories, bool deleted);
		void SetCashFlowCategoriesDeleted(ICollection<CashFlowCategory> categories, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler);
		Task<object> SetCashFlowCategoriesDeleted(ICollection<CashFlowCategory> categories, bool deleted, object asyncState, TimeSpan? requestTimeout = null);
    }
}
