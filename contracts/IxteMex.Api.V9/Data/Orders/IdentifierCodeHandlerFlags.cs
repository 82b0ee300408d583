using System;

namespace IxteMex.Api.Data.Orders
{
    [Flags]
    public enum IdentifierCodeHandlerFlags
    {
        NONE,
        GENERIC_CODE,
        TECHNICAL_CODE,
        PREORDER_CODE
    }
}
