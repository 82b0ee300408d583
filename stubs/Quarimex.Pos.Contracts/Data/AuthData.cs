// Stand-in for Quarimex.Pos.Contracts.Data.AuthData (card/loyalty POS server contract, not served by any registry): a guest's credential and where to look it up.
namespace Quarimex.Pos.Contracts.Data
{
    public class AuthData
    {
        public AuthData(string credential, UserSearchScope searchScope)
        {
            Credential = credential;
            SearchScope = searchScope;
        }

        public string Credential { get; set; }
        public UserSearchScope SearchScope { get; set; }
    }
}
