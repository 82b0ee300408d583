// Stand-in for Quarimex.Pos.Contracts.Data.AuthorizeRequest (card/loyalty POS server contract, not served by any registry): binds the guest found by the credential to an order.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class AuthorizeRequest
    {
        public AuthorizeRequest(AuthData authData, Guid orderId)
        {
            AuthData = authData;
            OrderId = orderId;
        }

        public AuthData AuthData { get; set; }
        public Guid OrderId { get; set; }
    }
}
