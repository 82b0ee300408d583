/*
 * Declares creation of a SynchroEntity in three call styles, each giving back a SynchroEntity
 * through the IServiceMethodCall, the result callback or the Task.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public interface ISynchroEntityService
    {
        IServiceMethodCall<SynchroEntity> CreateSynchroEntity(ByValue<SynchroEntity> synchroEntity);

        void CreateSynchroEntity(ByValue<SynchroEntity> synchroEntity, AsyncErrorHandler errorHandler, System.Action<SynchroEntity> resultHandler);

        System.Threading.Tasks.Task<SynchroEntity> CreateSynchroEntity(ByValue<SynchroEntity> synchroEntity, object asyncState, System.TimeSpan? requestTimeout = null);
    }
}
