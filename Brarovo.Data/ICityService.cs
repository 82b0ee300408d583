/*
 * Declares city operations, each in three overloads: one returning IServiceMethodCall, one taking
 * an AsyncErrorHandler plus a result Action, and one returning a Task that needs an asyncState and
 * may take a timeout. Every result type is Object, so the callback forms take a plain Action that
 * receives no value.
 */
namespace Brarovo.Data
{
    using System;
    using System.Threading.Tasks;
    using Brarovo.Events;

    public interface ICityService
    {
        IServiceMethodCall<Object> ForceCitiesExportToBraratroNet();
        IServiceMethodCall<Object> SaveCity( Brarovo.Framework.Data.ByValue<City> city );
        /// <summary>
        /// One Boolean applies to every Guid in the collection; the single-city form below takes a
        /// nullable Guid instead of a collection.
        /// </summary>
        IServiceMethodCall<Object> SetCitiesDeleted( System.Collections.Generic.ICollection<Guid> citiesIds, Boolean deleted );
        IServiceMethodCall<Object> SetCityDeleted( Guid? cityId, Boolean deleted );
        void ForceCitiesExportToBraratroNet( AsyncErrorHandler errorHandler, Action resultHandler );
        void SaveCity( Brarovo.Framework.Data.ByValue<City> city, AsyncErrorHandler errorHandler, Action resultHandler );
        void SetCitiesDeleted( System.Collections.Generic.ICollection<Guid> citiesIds, Boolean deleted, AsyncErrorHandler errorHandler, Action resultHandler );
        void SetCityDeleted( Guid? cityId, Boolean deleted, AsyncErrorHandler errorHandler, Action resultHandler );
        Task<Object> ForceCitiesExportToBraratroNet( object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> SaveCity( Brarovo.Framework.Data.ByValue<City> city, object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> SetCitiesDeleted( System.Collections.Generic.ICollection<Guid> citiesIds, Boolean deleted, object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> SetCityDeleted( Guid? cityId, Boolean deleted, object asyncState, TimeSpan? requestTimeout = null );
    }
}
