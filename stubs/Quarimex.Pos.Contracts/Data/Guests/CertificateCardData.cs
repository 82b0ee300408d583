// Stand-in for Quarimex.Pos.Contracts.Data.Guests.CertificateCardData (card/loyalty POS server contract, not served by any registry): the state of a certificate's card.
namespace Quarimex.Pos.Contracts.Data.Guests
{
    public class CertificateCardData
    {
        public string Number { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsExpired { get; set; }
        public bool IsInactive { get; set; }
        public bool IsBlocked { get; set; }
        public string BlockReason { get; set; }
    }
}
