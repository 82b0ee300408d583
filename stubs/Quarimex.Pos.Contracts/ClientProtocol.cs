// Stand-in for Quarimex.Pos.Contracts.ClientProtocol (card/loyalty POS server contract, not served by any registry): the protocol version a client speaks.
namespace Quarimex.Pos.Contracts
{
    public enum ClientProtocol
    {
        V1 = 1
    }
}
