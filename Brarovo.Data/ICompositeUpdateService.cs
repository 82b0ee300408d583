/*
 * Declares three update fetches keyed by an Int32 revision, each in IServiceMethodCall, callback
 * and Task form. The two back-office calls also take a DepartmentEntity and return
 * BackOfficeNomenclatureUpdate; the front call takes only the revision and returns
 * FrontCompositeUpdate.
 */
namespace Brarovo.Data
{
    using System;
    using System.Threading.Tasks;
    using Brarovo.Events;

    public interface ICompositeUpdateService
    {
        IServiceMethodCall<BackOfficeNomenclatureUpdate> GetBackOfficeNomenclatureUpdateCached( Int32 revision, DepartmentEntity department );
        /// <summary>
        /// Has exactly the same parameters and result type as the Cached call above, so the choice
        /// between them is made only by method name; the front update has no Forced counterpart.
        /// </summary>
        IServiceMethodCall<BackOfficeNomenclatureUpdate> GetBackOfficeNomenclatureUpdateForced( Int32 revision, DepartmentEntity department );
        IServiceMethodCall<FrontCompositeUpdate> GetFrontCompositeUpdateCached( Int32 revision );
        void GetBackOfficeNomenclatureUpdateCached( Int32 revision, DepartmentEntity department, AsyncErrorHandler errorHandler, Action<BackOfficeNomenclatureUpdate> resultHandler );
        void GetBackOfficeNomenclatureUpdateForced( Int32 revision, DepartmentEntity department, AsyncErrorHandler errorHandler, Action<BackOfficeNomenclatureUpdate> resultHandler );
        void GetFrontCompositeUpdateCached( Int32 revision, AsyncErrorHandler errorHandler, Action<FrontCompositeUpdate> resultHandler );
        Task<BackOfficeNomenclatureUpdate> GetBackOfficeNomenclatureUpdateCached( Int32 revision, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null );
        Task<BackOfficeNomenclatureUpdate> GetBackOfficeNomenclatureUpdateForced( Int32 revision, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null );
        Task<FrontCompositeUpdate> GetFrontCompositeUpdateCached( Int32 revision, object asyncState, TimeSpan? requestTimeout = null );
    }
}
