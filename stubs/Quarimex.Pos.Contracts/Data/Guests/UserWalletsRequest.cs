// Stand-in for Quarimex.Pos.Contracts.Data.Guests.UserWalletsRequest (card/loyalty POS server contract, not served by any registry): asks a guest's wallets.
namespace Quarimex.Pos.Contracts.Data.Guests
{
    public class UserWalletsRequest
    {
        public UserWalletsRequest(AuthData authData)
        {
            AuthData = authData;
        }

        public AuthData AuthData { get; set; }
    }
}
