using System;

namespace IxteMex.Api.Data.Orders
{
    public class OrderItemIdentifierCode
    {
        public Guid Id { get; set; }

        public IdentifierCodeFlags Flags { get; set; }

        public string Code { get; set; }

        public object VerificationResults { get; set; }
    }
}
