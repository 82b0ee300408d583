// Stand-in for Quarimex.Pos.Contracts.Data.Guests.CertificateInfoResult (card/loyalty POS server contract, not served by any registry): a certificate's balance, card and owner.
namespace Quarimex.Pos.Contracts.Data.Guests
{
    public class CertificateInfoResult
    {
        public decimal Balance { get; set; }
        public UserData UserData { get; set; }
        public CertificateCardData CardData { get; set; }
    }
}
