/*
 * Declares the client contract for reading persisted entities and revision updates. Each operation
 * comes in three forms: a deferred IServiceMethodCall, a callback form with an AsyncErrorHandler
 * and a result Action, and a Task form. The three forms of one operation take the same leading
 * arguments in the same order, so a change to one must be copied to the other two. Revisions are
 * int in the fromRevision methods and long in the localRevision methods.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    /// <summary>
    /// Сервис получения сущностей и их обновлений
    /// </summary>
    public interface IEntitiesService {
        /// <summary>
        /// Ids are sent as a List&lt;Guid&gt;, so the signature does not rule out duplicates. The
        /// result is a plain collection rather than a map, so matching entities back to ids is left
        /// to the caller.
        /// </summary>
        IServiceMethodCall<ICollection<ByValue<PersistedEntity>>> GetEntitiesByIds(List<Guid> ids);

        /// <summary>
        /// Takes one class name with a long revision and a batchSize, while the other update
        /// methods take a list of class names.
        /// </summary>
        IServiceMethodCall<EntitiesUpdate> GetEntitiesByLocalRevision(string className, long localRevision, int batchSize);

        IServiceMethodCall<EntitiesUpdate> GetEntitiesUpdate(int fromRevision, List<string> classNames);

        IServiceMethodCall<EntitiesUpdate> GetEntitiesUpdateBatch(long localRevision, List<string> classNames);

        /// <summary>
        /// timeoutMillis is an int number of milliseconds sent with the request. It is separate
        /// from the TimeSpan requestTimeout of the Task form, so a change to one timeout leaves the
        /// other as it was.
        /// </summary>
        IServiceMethodCall<EntitiesUpdate> WaitEntitiesUpdate(int fromRevision, int timeoutMillis, List<string> classNames);

        IServiceMethodCall<EntitiesUpdate> WaitEntitiesUpdateBatch(int fromRevision, int timeoutMillis, List<string> classNames);

        void GetEntitiesByIds(List<Guid> ids, AsyncErrorHandler errorHandler, Action<ICollection<ByValue<PersistedEntity>>> resultHandler);

        void GetEntitiesByLocalRevision(string className, long localRevision, int batchSize, AsyncErrorHandler errorHandler, Action<EntitiesUpdate> resultHandler);

        void GetEntitiesUpdate(int fromRevision, List<string> classNames, AsyncErrorHandler errorHandler, Action<EntitiesUpdate> resultHandler);

        void GetEntitiesUpdateBatch(long localRevision, List<string> classNames, AsyncErrorHandler errorHandler, Action<EntitiesUpdate> resultHandler);

        void WaitEntitiesUpdate(int fromRevision, int timeoutMillis, List<string> classNames, AsyncErrorHandler errorHandler, Action<EntitiesUpdate> resultHandler);

        void WaitEntitiesUpdateBatch(int fromRevision, int timeoutMillis, List<string> classNames, AsyncErrorHandler errorHandler, Action<EntitiesUpdate> resultHandler);

        /// <summary>
        /// Task forms add a required asyncState and an optional requestTimeout that stays null when
        /// omitted.
        /// </summary>
        Task<ICollection<ByValue<PersistedEntity>>> GetEntitiesByIds(List<Guid> ids, object asyncState, TimeSpan? requestTimeout = null);
        Task<EntitiesUpdate> GetEntitiesByLocalRevision(string className, long localRevision, int batchSize, object asyncState, TimeSpan? requestTimeout = null);
        Task<EntitiesUpdate> GetEntitiesUpdate(int fromRevision, List<string> classNames, object asyncState, TimeSpan? requestTimeout = null);
        Task<EntitiesUpdate> GetEntitiesUpdateBatch(long localRevision, List<string> classNames, object asyncState, TimeSpan? requestTimeout = null);
        Task<EntitiesUpdate> WaitEntitiesUpdate(int fromRevision, int timeoutMillis, List<string> classNames, object asyncState, TimeSpan? requestTimeout = null);
        Task<EntitiesUpdate> WaitEntitiesUpdateBatch(int fromRevision, int timeoutMillis, List<string> classNames, object asyncState, TimeSpan? requestTimeout = null);
    }
}
