using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Brarovo.Data
{
    /// <summary>
    /// Services for work with client price categories
    /// </summary>
    internal class ClientPriceCategoryService : IClientPriceCategoryService
    {
        /// <summary>
        /// All four callers target the "clientPriceCategory" service. Each field is shared by the
        /// deferred, callback and task overloads of its operation.
        /// </summary>
        private readonly RemoteMethodCaller createCategoryCaller;
        private readonly RemoteMethodCaller generateNextCodeCaller;
        private readonly RemoteMethodCaller setCategoriesDeletedCaller;
        private readonly RemoteMethodCaller updateCategoryCaller;

        /// <summary>
        /// The method names are plain strings and must match the server spelling exactly.
        /// </summary>
        internal ClientPriceCategoryService()
        {
            this.createCategoryCaller = new RemoteMethodCaller("clientPriceCategory", "createCategory");
            // Create and update both take the category wrapped in ByValue. The public methods
            // accept that same wrapper type, so the registered type and the passed value agree.
            this.createCategoryCaller.AddArg("category", typeof(Brarovo.Framework.Data.ByValue<ClientPriceCategory>));
            // No AddArg call follows, so this method takes no arguments. Every GenerateNextCode
            // overload passes an empty array to match.
            this.generateNextCodeCaller = new RemoteMethodCaller("clientPriceCategory", "generateNextCode");
            this.setCategoriesDeletedCaller = new RemoteMethodCaller("clientPriceCategory", "setCategoriesDeleted");
            // Argument order is categories and then deleted, matching { categories, deleted } in
            // all three SetCategoriesDeleted overloads.
            this.setCategoriesDeletedCaller.AddArg("categories", typeof(ICollection<ClientPriceCategory>));
            // One flag both sets and clears deletion, so the same call serves delete and undelete.
            this.setCategoriesDeletedCaller.AddArg("deleted", typeof(Boolean));
            this.updateCategoryCaller = new RemoteMethodCaller("clientPriceCategory", "updateCategory");
            // Registered exactly like createCategory, so the two differ only in the remote method
            // name.
            this.updateCategoryCaller.AddArg("category", typeof(Brarovo.Framework.Data.ByValue<ClientPriceCategory>));
        }

        /// <summary>
        /// Create new category
        /// </summary>
        /// <param name="category">Category to be created</param>
        /// <returns>Created category</returns>
        public IServiceMethodCall<ClientPriceCategory> CreateCategory(Brarovo.Framework.Data.ByValue<ClientPriceCategory> category)
        {
            // Returns a deferred call. The result is the created category as the server returns
            // it.
            return createCategoryCaller.CreateCall<ClientPriceCategory>(
                                                                new Object[] { category });
        }

        /// <summary>
        /// Generates next code for ClientPriceCategory base on max code
        /// </summary>
        /// <returns>Next code for ClientPriceCategory</returns>
        public IServiceMethodCall<String> GenerateNextCode()
        {
            // The empty array matches the missing AddArg for this caller. Adding an argument here
            // without registering it, or the reverse, would break that match.
            return generateNextCodeCaller.CreateCall<String>(
                                                                new Object[0]);
        }

        /// <summary>
        /// Set category deletion flag
        /// </summary>
        /// <param name="categories">Categories with ids to be changed flag</param>
        /// <param name="deleted">Deleted or not</param>
        public IServiceMethodCall<Object> SetCategoriesDeleted(ICollection<ClientPriceCategory> categories, Boolean deleted)
        {
            // Object result because the remote method returns no data.
            return setCategoriesDeletedCaller.CreateCall<Object>(
                                                                new Object[] { categories, deleted });
        }

        /// <summary>
        /// Save category to base
        /// </summary>
        /// <param name="category">Category to be saved</param>
        /// <returns>Update category</returns>
        public IServiceMethodCall<ClientPriceCategory> UpdateCategory(Brarovo.Framework.Data.ByValue<ClientPriceCategory> category)
        {
            // The result is the category as returned by the server after the update.
            return updateCategoryCaller.CreateCall<ClientPriceCategory>(
                                                                new Object[] { category });
        }

        /// <summary>
        /// Create new category
        /// </summary>
        /// <param name="category">Category to be created</param>
        /// <param name="errorHandler">Tou can receive error by this delegate</param>
        /// <param name="resultHandler">Tou can receive result by this delegate</param>
        public void CreateCategory(Brarovo.Framework.Data.ByValue<ClientPriceCategory> category, AsyncErrorHandler errorHandler,
                                   Action<ClientPriceCategory> resultHandler)
        {
            // CallAsync takes the result handler before the error handler, the reverse of this
            // method's own parameter order.
            createCategoryCaller.CallAsync<ClientPriceCategory>(new Object[] { category }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Generates next code for ClientPriceCategory base on max code
        /// </summary>
        public void GenerateNextCode(AsyncErrorHandler errorHandler, Action<string> resultHandler)
        {
            // The empty argument array is passed to the callback form as well.
            generateNextCodeCaller.CallAsync<String>(new Object[0], resultHandler, errorHandler);
        }

        /// <summary>
        /// Set category deletion flag
        /// </summary>
        /// <param name="categories">Categories with ids to be changed flag</param>
        /// <param name="deleted">Deleted or not</param>
        /// <param name="errorHandler">AsyncErrorHandler</param>
        public void SetCategoriesDeleted(ICollection<ClientPriceCategory> categories, Boolean deleted, AsyncErrorHandler errorHandler,
                                         Action resultHandler)
        {
            // Untyped CallAsync with a parameterless Action because nothing is returned. Keep the
            // handler order as resultHandler and then errorHandler, since a swap of two delegates
            // may still compile.
            setCategoriesDeletedCaller.CallAsync(new Object[] { categories, deleted }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Save category to base
        /// </summary>
        /// <param name="category">Category to be saved</param>
        /// <param name="errorHandler">Tou can receive error by this delegate</param>
        /// <param name="resultHandler">Tou can receive result by this delegate</param>
        public void UpdateCategory(Brarovo.Framework.Data.ByValue<ClientPriceCategory> category, AsyncErrorHandler errorHandler,
                                    Action<ClientPriceCategory> resultHandler)
        {
            // The same handler order as in CreateCategory.
            updateCategoryCaller.CallAsync<ClientPriceCategory>(new Object[] { category }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Create new category
        /// </summary>
        /// <param name="category">Category to be created</param>
        /// <param name="asyncState">An object defined by caller. Returned asynchronously from async methods</param>
        /// <param name="requestTimeout">Request timeout</param>
        /// <returns>Task to track request completion</returns>
        public Task<ClientPriceCategory> CreateCategory(
            Brarovo.Framework.Data.ByValue<ClientPriceCategory> category, Object asyncState,
            TimeSpan? requestTimeout = default)
        {
            // asyncState and requestTimeout are passed through unchanged. A requestTimeout left at
            // its default is null.
            return createCategoryCaller.Call<ClientPriceCategory>(
                new Object[] { category }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Generates next code for ClientPriceCategory base on max code
        /// </summary>
        /// <param name="asyncState">An object defined by caller. Returned asynchronously from async methods</param>
        /// <param name="requestTimeout">Request timeout</param>
        /// <returns>Task to track request completion</returns>
        public Task<String> GenerateNextCode(Object asyncState, TimeSpan? requestTimeout = default)
        {
            // Same empty argument array as the other GenerateNextCode overloads.
            return generateNextCodeCaller.Call<String>(
                new Object[0], asyncState, requestTimeout);
        }

        /// <summary>
        /// Set category deletion flag
        /// </summary>
        /// <param name="categories">Categories with ids to be changed flag</param>
        /// <param name="deleted">Deleted or not</param>
        /// <param name="asyncState">An object defined by caller. Returned asynchronously from async methods</param>
        /// <param name="requestTimeout">Request timeout</param>
        /// <returns>Task to track request completion</returns>
        public Task<Object> SetCategoriesDeleted(
            ICollection<ClientPriceCategory> categories, Boolean deleted, Object asyncState,
            TimeSpan? requestTimeout = default)
        {
            // Task<Object> only signals completion or failure.
            return setCategoriesDeletedCaller.Call<Object>(
                new Object[] { categories, deleted }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Save category to base
        /// </summary>
        /// <param name="category">Category to be saved</param>
        /// <param name="asyncState">An object defined by caller. Returned asynchronously from async methods</param>
        /// <param name="requestTimeout">Request timeout</param>
        /// <returns>Task to track request completion</returns>
        public Task<ClientPriceCategory> UpdateCategory(
            Brarovo.Framework.Data.ByValue<ClientPriceCategory> category, Object asyncState,
            TimeSpan? requestTimeout = default)
        {
            // The task result is the updated category returned by the server.
            return updateCategoryCaller.Call<ClientPriceCategory>(
                new Object[] { category }, asyncState, requestTimeout);
        }
    }
}
