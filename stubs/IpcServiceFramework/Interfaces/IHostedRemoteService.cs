// Stand-in for IpcServiceFramework.Interfaces.IHostedRemoteService: an IPC service the host also
// serves to remote callers.
namespace IpcServiceFramework.Interfaces
{
    public interface IHostedRemoteService : IIpcService
    {
    }
}
