using System;

namespace IxteMex.Api.Data.Orders
{
    public class OrderItemIdentifierCode
    {
        public Guid Id { get; set; }

        public IdentifierCodeFlags Flags { get; set; }

        public IdentifierCode Code { get; set; }

        public System.Collections.Generic.Dictionary<string, CodeVerificationResult> VerificationResults { get; set; }
    }
}
