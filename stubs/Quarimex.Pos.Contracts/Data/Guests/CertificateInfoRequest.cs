// Stand-in for Quarimex.Pos.Contracts.Data.Guests.CertificateInfoRequest (card/loyalty POS server contract, not served by any registry): asks a certificate's state.
namespace Quarimex.Pos.Contracts.Data.Guests
{
    public class CertificateInfoRequest
    {
        public CertificateInfoRequest()
        {
        }

        public CertificateInfoRequest(string number)
        {
            Number = number;
        }

        public string Number { get; set; }
    }
}
