/*
 * Declares revision-based entity update calls: GetEntitiesUpdate returns an EntitiesUpdate from a
 * revision number, while WaitEntitiesUpdate takes the same arguments and has no typed result. Each
 * comes in three call forms.
 */
using System;

namespace Brarovo.Data
{
    public interface IUpdateService
    {
        /// <summary>
        /// timeoutMillis is an int in milliseconds, separate from the TimeSpan? requestTimeout of
        /// the Task forms. useRawEntities is nullable, so null is a third value beside true and
        /// false.
        /// </summary>
        IServiceMethodCall<Brarovo.Framework.Data.EntitiesUpdate> GetEntitiesUpdate(int fromRevision, int timeoutMillis, bool? useRawEntities);

        IServiceMethodCall<object> WaitEntitiesUpdate(int fromRevision, int timeoutMillis, bool? useRawEntities);

        void GetEntitiesUpdate(int fromRevision, int timeoutMillis, bool? useRawEntities, AsyncErrorHandler errorHandler, Action<Brarovo.Framework.Data.EntitiesUpdate> resultHandler);

        void WaitEntitiesUpdate(int fromRevision, int timeoutMillis, bool? useRawEntities, AsyncErrorHandler errorHandler, Action resultHandler);

        System.Threading.Tasks.Task<Brarovo.Framework.Data.EntitiesUpdate> GetEntitiesUpdate(int fromRevision, int timeoutMillis, bool? useRawEntities, object asyncState, System.TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> WaitEntitiesUpdate(int fromRevision, int timeoutMillis, bool? useRawEntities, object asyncState, System.TimeSpan? requestTimeout = null);
    }
}
