using System;

namespace IxteMex.Api.Data.Orders
{
    [Flags]
    public enum IdentifierCodeFlags
    {
    }
}
