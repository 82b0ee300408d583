// Stand-in for AdvancedRpcLib.IRpcObjectRepository: the objects a server exposes to its clients.
namespace AdvancedRpcLib
{
    public interface IRpcObjectRepository
    {
        /// <summary>Exposes one instance for every interface it implements.</summary>
        void RegisterSingleton(object instance);
    }
}
