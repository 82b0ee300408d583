// Stand-in for Quarimex.Pos.Contracts.Data.Guests.UserWalletsResult (card/loyalty POS server contract, not served by any registry): a guest and the balances of the guest's wallets.
using System.Collections.Generic;

namespace Quarimex.Pos.Contracts.Data.Guests
{
    public class UserWalletsResult
    {
        public UserData UserData { get; set; }
        public List<UserWallet> UserWallets { get; set; }
    }
}
