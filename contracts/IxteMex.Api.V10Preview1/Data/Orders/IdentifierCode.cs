using System;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class IdentifierCode
    {
        public string Value { get; set; }
    }
}
