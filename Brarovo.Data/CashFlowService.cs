/*
 * Sends three remote server operations for cash flow categories: create, mark deleted or
 * undeleted, and update. Each operation goes through a RemoteMethodCaller that the constructor
 * sets up once with the service name, the method name and the argument names and types in order.
 * Each operation has three public forms: a call object built by CreateCall, a callback form using
 * CallAsync, and a Task form using Call with an async state and an optional request timeout. All
 * forms of one operation share the same caller, so every form must pass its values in the order
 * the constructor declared.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Brarovo.Framework.Data;
using Brarovo.Framework.ServerCloudLink;
using Brarovo.Framework.ServerCloudLink.ResultParsers;

namespace Brarovo.Data
{
    using System.Threading.Tasks;

    /// <summary>
    /// The only state is the three callers, which are built once and reused for every request.
    /// </summary>
    internal class CashFlowService : ICashFlowService
    {
        /// <summary>
        /// Each caller pairs one server method name with its ordered argument descriptions, so the
        /// public methods only have to supply values.
        /// </summary>
        private readonly RemoteMethodCaller createCashFlowCategoryCaller;
        private readonly RemoteMethodCaller setCashFlowCategoriesDeletedCaller;
        private readonly RemoteMethodCaller updateCashFlowCategoryCaller;

        /// <summary>
        /// Arguments are declared by position, so an AddArg call added, removed or reordered here
        /// must be matched in every object array below.
        /// </summary>
        internal CashFlowService()
        {
            createCashFlowCategoryCaller = new RemoteMethodCaller("CashFlowService", "createCashFlowCategory");
            createCashFlowCategoryCaller.AddArg("categoryByValue", typeof(ByValue<CashFlowCategory>));

            // This caller declares "categories" first and "deleted" second, and the overloads
            // below pass their values in that same order.
            setCashFlowCategoriesDeletedCaller = new RemoteMethodCaller("CashFlowService", "setCashFlowCategoriesDeleted");
            setCashFlowCategoriesDeletedCaller.AddArg("categories", typeof(ICollection<CashFlowCategory>));
            setCashFlowCategoriesDeletedCaller.AddArg("deleted", typeof(bool));

            updateCashFlowCategoryCaller = new RemoteMethodCaller("CashFlowService", "updateCashFlowCategory");
            updateCashFlowCategoryCaller.AddArg("categoryByValue", typeof(ByValue<CashFlowCategory>));
        }
        
        /// <summary>
        /// Создать приходник или расходник.
        /// </summary>
        /// <param name="categoryByValue">Создаваемый объект.</param>
        /// <returns>Созданный объект.</returns>
        /// <exception cref="ServerException">Ошибка при создании.</exception>
        public IServiceMethodCall<CashFlowCategory> CreateCashFlowCategory(ByValue<CashFlowCategory> categoryByValue)
        {
            return createCashFlowCategoryCaller.CreateCall<CashFlowCategory>(categoryByValue);
        }

        /// <summary>
        /// Изменить состояние удалённости списка приходников или расходников.
        /// </summary>
        /// <param name="categories">Приходники или расходники для изменения.</param>
        /// <param name="deleted">Флаг отметки на удаление его или отмены удаления.</param>
        /// <exception cref="ServerException">Ошибка при сохранении.</exception>
        public IServiceMethodCall<object> SetCashFlowCategoriesDeleted(ICollection<CashFlowCategory> categories, bool deleted)
        {
            // The result type is object because the callback form of this operation hands no
            // result to its handler.
            return setCashFlowCategoriesDeletedCaller.CreateCall<object>(categories, deleted);
        }

        /// <summary>
        /// Сохранить приходник или расходник.
        /// </summary>
        /// <param name="categoryByValue">Приходник или расходник для сохранения.</param>
        /// <returns>Сохранённый приходник или расходник.</returns>
        /// <exception cref="ServerException">Ошибка при сохранении.</exception>
        public IServiceMethodCall<CashFlowCategory> UpdateCashFlowCategory(ByValue<CashFlowCategory> categoryByValue)
        {
            return updateCashFlowCategoryCaller.CreateCall<CashFlowCategory>(categoryByValue);
        }

        /// <summary>
        /// This method takes the error handler before the result handler, but CallAsync takes them
        /// in the opposite order, so they are swapped when passed on.
        /// </summary>
        public void CreateCashFlowCategory(ByValue<CashFlowCategory> categoryByValue, AsyncErrorHandler errorHandler,
            Action<CashFlowCategory> resultHandler)
        {
            createCashFlowCategoryCaller.CallAsync(new object[] { categoryByValue }, resultHandler, errorHandler);
        }

        /// <summary>
        /// The parameterless Action tells the caller only that the operation has finished, because
        /// the server reply carries no category.
        /// </summary>
        public void SetCashFlowCategoriesDeleted(ICollection<CashFlowCategory> categories, bool deleted,
            AsyncErrorHandler errorHandler, Action resultHandler)
        {
            setCashFlowCategoriesDeletedCaller.CallAsync(new object[]
                {
                    categories,
                    deleted
                },
                resultHandler,
                errorHandler);
        }

        public void UpdateCashFlowCategory(ByValue<CashFlowCategory> categoryByValue, AsyncErrorHandler errorHandler,
            Action<CashFlowCategory> resultHandler)
        {
            updateCashFlowCategoryCaller.CallAsync(new object[] { categoryByValue }, resultHandler, errorHandler);
        }

        /// <summary>
        /// The async state and the timeout are passed to Call unchanged, and leaving out the
        /// timeout sends null.
        /// </summary>
        public Task<CashFlowCategory> CreateCashFlowCategory(ByValue<CashFlowCategory> categoryByValue, object asyncState, TimeSpan? requestTimeout = null)
        => createCashFlowCategoryCaller.Call<CashFlowCategory>(new object[]
        {
            categoryByValue
        }, asyncState, requestTimeout);

        /// <summary>
        /// The array lists categories before deleted, which matches the order of the AddArg calls
        /// in the constructor.
        /// </summary>
        public Task<object> SetCashFlowCategoriesDeleted(ICollection<CashFlowCategory> categories, bool deleted, object asyncState, TimeSpan? requestTimeout = null)
        => setCashFlowCategoriesDeletedCaller.Call<object>(new object[]
        {
            categories, deleted}, asyncState, requestTimeout);

        /// <summary>
        /// This form works like the Task form of create but goes through the update caller, so the
        /// returned task gives the category that was saved.
        /// </summary>
        public Task<CashFlowCategory> UpdateCashFlowCategory(ByValue<CashFlowCategory> categoryByValue, object asyncState, TimeSpan? requestTimeout = null)
        => updateCashFlowCategoryCaller.Call<CashFlowCategory>(new object[]
        {
            categoryByValue}, asyncState, requestTimeout);
    }
}
