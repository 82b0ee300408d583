// Stand-in for Quarimex.Pos.Contracts.Data.Guests.BindCertificateRequest (card/loyalty POS server contract, not served by any registry): binds a certificate to an order.
using System;

namespace Quarimex.Pos.Contracts.Data.Guests
{
    public class BindCertificateRequest
    {
        public BindCertificateRequest(Guid orderId, string certificateNumber)
        {
            OrderId = orderId;
            CertificateNumber = certificateNumber;
        }

        public Guid OrderId { get; set; }
        public string CertificateNumber { get; set; }
    }
}
