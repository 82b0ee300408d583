/*
 * Declares client price category operations in the same three calling styles. Create and update
 * send the category wrapped in ByValue and hand back a ClientPriceCategory, which the callback
 * forms pass to Action<ClientPriceCategory>. GenerateNextCode yields a String, and
 * SetCategoriesDeleted has an Object result and takes full category objects rather than ids.
 */
namespace Brarovo.Data
{
    using System;
    using System.Threading.Tasks;
    using Brarovo.Events;

    public interface IClientPriceCategoryService
    {
        IServiceMethodCall<ClientPriceCategory> CreateCategory( Brarovo.Framework.Data.ByValue<ClientPriceCategory> category );
        /// <summary>
        /// Takes no input, so the code it yields can depend only on what the implementation itself
        /// holds.
        /// </summary>
        IServiceMethodCall<String> GenerateNextCode();
        /// <summary>
        /// A single Boolean covers every category in the collection; callers pass the objects
        /// themselves, not their ids.
        /// </summary>
        IServiceMethodCall<Object> SetCategoriesDeleted( System.Collections.Generic.ICollection<ClientPriceCategory> categories, Boolean deleted );
        IServiceMethodCall<ClientPriceCategory> UpdateCategory( Brarovo.Framework.Data.ByValue<ClientPriceCategory> category );
        void CreateCategory( Brarovo.Framework.Data.ByValue<ClientPriceCategory> category, AsyncErrorHandler errorHandler, Action<ClientPriceCategory> resultHandler );
        void GenerateNextCode( AsyncErrorHandler errorHandler, Action<String> resultHandler );
        void SetCategoriesDeleted( System.Collections.Generic.ICollection<ClientPriceCategory> categories, Boolean deleted, AsyncErrorHandler errorHandler, Action resultHandler );
        void UpdateCategory( Brarovo.Framework.Data.ByValue<ClientPriceCategory> category, AsyncErrorHandler errorHandler, Action<ClientPriceCategory> resultHandler );
        Task<ClientPriceCategory> CreateCategory( Brarovo.Framework.Data.ByValue<ClientPriceCategory> category, object asyncState, TimeSpan? requestTimeout = null );
        Task<String> GenerateNextCode( object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> SetCategoriesDeleted( System.Collections.Generic.ICollection<ClientPriceCategory> categories, Boolean deleted, object asyncState, TimeSpan? requestTimeout = null );
        Task<ClientPriceCategory> UpdateCategory( Brarovo.Framework.Data.ByValue<ClientPriceCategory> category, object asyncState, TimeSpan? requestTimeout = null );
    }
}
