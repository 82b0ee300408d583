// Stand-in for IpcServiceFramework.Interfaces.IIpcService: marks a service the IPC endpoint can call.
namespace IpcServiceFramework.Interfaces
{
    public interface IIpcService
    {
    }
}
