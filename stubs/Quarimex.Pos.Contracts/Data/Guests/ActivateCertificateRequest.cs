// Stand-in for Quarimex.Pos.Contracts.Data.Guests.ActivateCertificateRequest (card/loyalty POS server contract, not served by any registry): activates a certificate, for a guest or an order.
using System;

namespace Quarimex.Pos.Contracts.Data.Guests
{
    public class ActivateCertificateRequest
    {
        public ActivateCertificateRequest(string certificateNumber, AuthData authData, Guid? orderId)
        {
            CertificateNumber = certificateNumber;
            AuthData = authData;
            OrderId = orderId;
        }

        public string CertificateNumber { get; set; }
        public AuthData AuthData { get; set; }
        public Guid? OrderId { get; set; }
    }
}
