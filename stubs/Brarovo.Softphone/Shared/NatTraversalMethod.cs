// Stand-in for Brarovo.Softphone.Shared.NatTraversalMethod: how the engine gets through NAT.
namespace Brarovo.Softphone.Shared
{
    public enum NatTraversalMethod
    {
        NONE,
        STUN,
        TURN
    }
}
