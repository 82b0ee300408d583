// Stand-in for Quarimex.Pos.Contracts.Data.AuthorizeResult (card/loyalty POS server contract, not served by any registry): the guest found on authorization.
namespace Quarimex.Pos.Contracts.Data
{
    public class AuthorizeResult
    {
        public UserData UserData { get; set; }
        public string CardNumber { get; set; }
    }
}
