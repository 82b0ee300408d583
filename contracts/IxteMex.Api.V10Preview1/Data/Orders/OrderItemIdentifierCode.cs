using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class OrderItemIdentifierCode
    {
        public Guid Id { get; set; }
        public IdentifierCodeFlags Flags { get; set; }
        public IdentifierCode Code { get; set; }
        public Dictionary<string, CodeVerificationResult> VerificationResults { get; set; }
    }
}
