// Stand-in for IpcServiceFramework.Interfaces.IIpcService: marks a service the IPC endpoint can call.
// The cash server's WCF service contracts derive from it (through IHostedRemoteService): as an
// empty service contract it adds no operation to theirs, and their chains of base interfaces end
// in a contract, which Mono's WCF needs to describe them (it recurses endlessly otherwise).
using System.ServiceModel;

namespace IpcServiceFramework.Interfaces
{
    [ServiceContract]
    public interface IIpcService
    {
    }
}
