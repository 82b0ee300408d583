// Stand-in for Brarovo.Softphone.Shared.KeepAliveMode: how the engine keeps its registration with
// the PBX alive.
namespace Brarovo.Softphone.Shared
{
    public enum KeepAliveMode
    {
        NONE,
        REGISTER,
        OPTIONS
    }
}
