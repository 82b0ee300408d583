/*
 * Declares six slave-side replication operations, each in three forms. One returns an
 * IServiceMethodCall, one is void and takes an AsyncErrorHandler and a result Action, and one
 * returns a Task with asyncState and an optional requestTimeout. Only ConnectToMasterServer takes
 * arguments, a RemoteServerSettings and a department id string, and the other five take none
 * beyond their calling-form parameters.
 */
using System;
using System.Threading.Tasks;

namespace Brarovo.Data
{
  public interface IReplicationSlaveServerService
  {
    /// <summary>
    /// Connecting and disconnecting both yield SlaveServerRegistrationResult, so one result type
    /// covers either direction.
    /// </summary>
    IServiceMethodCall<SlaveServerRegistrationResult> ConnectToMasterServer(RemoteServerSettings settings, string departmentId);

    IServiceMethodCall<SlaveServerRegistrationResult> DisconnectFromMasterServer();

    IServiceMethodCall<RemoteServerStatus> GetRemoteServerSettings();

    /// <summary>
    /// Both checks yield a bool.
    /// </summary>
    IServiceMethodCall<bool> IsReplicatingRMS();

    IServiceMethodCall<bool> IsReplicationEnabled();

    /// <summary>
    /// Yields a BackRegistrationResult, the same type IReplicationService.CheckReplicationPush
    /// yields.
    /// </summary>
    IServiceMethodCall<BackRegistrationResult> RunForcedReplication();

    void ConnectToMasterServer(RemoteServerSettings settings, string departmentId, AsyncErrorHandler errorHandler, Action<SlaveServerRegistrationResult> resultHandler);

    void DisconnectFromMasterServer(AsyncErrorHandler errorHandler, Action<SlaveServerRegistrationResult> resultHandler);

    void GetRemoteServerSettings(AsyncErrorHandler errorHandler, Action<RemoteServerStatus> resultHandler);

    void IsReplicatingRMS(AsyncErrorHandler errorHandler, Action<bool> resultHandler);

    void IsReplicationEnabled(AsyncErrorHandler errorHandler, Action<bool> resultHandler);

    void RunForcedReplication(AsyncErrorHandler errorHandler, Action<BackRegistrationResult> resultHandler);

    Task<SlaveServerRegistrationResult> ConnectToMasterServer(RemoteServerSettings settings, string departmentId, object asyncState, TimeSpan? requestTimeout = null);

    /// <summary>
    /// With no operation arguments, these Task forms take only asyncState and the optional timeout.
    /// </summary>
    Task<SlaveServerRegistrationResult> DisconnectFromMasterServer(object asyncState, TimeSpan? requestTimeout = null);

    Task<RemoteServerStatus> GetRemoteServerSettings(object asyncState, TimeSpan? requestTimeout = null);

    Task<bool> IsReplicatingRMS(object asyncState, TimeSpan? requestTimeout = null);

    Task<bool> IsReplicationEnabled(object asyncState, TimeSpan? requestTimeout = null);

    Task<BackRegistrationResult> RunForcedReplication(object asyncState, TimeSpan? requestTimeout = null);
  }
}
