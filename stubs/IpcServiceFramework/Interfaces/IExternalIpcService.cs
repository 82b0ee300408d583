// Stand-in for IpcServiceFramework.Interfaces.IExternalIpcService: an IPC service for callers outside the host.
namespace IpcServiceFramework.Interfaces
{
    public interface IExternalIpcService : IIpcService
    {
    }
}
