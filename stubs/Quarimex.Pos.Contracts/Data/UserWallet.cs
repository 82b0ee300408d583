// Stand-in for Quarimex.Pos.Contracts.Data.UserWallet (card/loyalty POS server contract, not served by any registry): a guest's wallet balance.
namespace Quarimex.Pos.Contracts.Data
{
    public class UserWallet
    {
        public string Name { get; set; }
        public decimal Balance { get; set; }
        public bool IsInteger { get; set; }
    }
}
