// Stand-in for braratroCard5.Mobile.Contracts.Data.AuthInfo (mobile card channel contract, not served by any registry): a guest's credential and where to look it up.
namespace braratroCard5.Mobile.Contracts.Data
{
    public class AuthInfo
    {
        public string Credential { get; set; }
        public UserSearchScope SearchScope { get; set; }
    }
}
