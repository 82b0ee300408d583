// Stand-in for Quarimex.Pos.Contracts.Data.PaymentLimit (card/loyalty POS server contract, not served by any registry): the most that can be paid from a wallet.
namespace Quarimex.Pos.Contracts.Data
{
    public class PaymentLimit
    {
        public decimal MaxSum { get; set; }
    }
}
