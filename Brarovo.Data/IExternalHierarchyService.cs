using System;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    ///<summary>
    /// Сервис для работы с настройками топологии с точки зрения braratro.biz
    ///</summary>
    public interface IExternalHierarchyService {
        /// <summary>
        /// Заливает данные на сервер braratro.biz.
        /// </summary>
        IServiceMethodCall<object> ForceUploadToBraratroBiz();

        /// <summary>
        /// The parameter name externalHierachy is spelled this way in every overload. Callers using
        /// named arguments must match that spelling.
        /// </summary>
        IServiceMethodCall<object> UpdateExternalHierarchy(ByValue<ExternalHierarchy> externalHierachy);

        /// <see cref="ForceUploadToBraratroBiz" />
        void ForceUploadToBraratroBiz(AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// This call has no result, so resultHandler is a plain Action.
        /// </summary>
        void UpdateExternalHierarchy(ByValue<ExternalHierarchy> externalHierachy, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// These Task forms return Task&lt;object&gt; because the calls carry no data.
        /// </summary>
        Task<object> ForceUploadToBraratroBiz(object asyncState, TimeSpan? requestTimeout = null);
        /// <summary>
        /// This keeps the externalHierachy parameter name used by the other overloads.
        /// </summary>
        Task<object> UpdateExternalHierarchy(ByValue<ExternalHierarchy> externalHierachy, object asyncState, TimeSpan? requestTimeout = null);
    }
}
