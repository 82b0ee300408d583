// Stand-in for Brarovo.Softphone.Shared.TransportProtocol: the SIP transport of the engine.
namespace Brarovo.Softphone.Shared
{
    public enum TransportProtocol
    {
        NONE,
        UDP,
        TCP
    }
}
