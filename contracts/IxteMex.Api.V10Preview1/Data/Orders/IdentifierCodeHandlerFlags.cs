using System;

namespace IxteMex.Api.Data.Orders
{
    [Flags]
    public enum IdentifierCodeHandlerFlags
    {
        None = 0,
        Range = 1,
        Index = 2,
        String = 4,
    }
}
