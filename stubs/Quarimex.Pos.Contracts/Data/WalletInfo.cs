// Stand-in for Quarimex.Pos.Contracts.Data.WalletInfo (card/loyalty POS server contract, not served by any registry): a guest's wallet in a program, with its payment limit or refill.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class WalletInfo
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public ProgramType ProgramType { get; set; }
        public PaymentLimit PaymentLimit { get; set; }
        public WalletRefill Refill { get; set; }
        public decimal ExchangeRate { get; set; }
    }
}
