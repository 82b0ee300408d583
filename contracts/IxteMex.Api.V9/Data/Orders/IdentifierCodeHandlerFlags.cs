using System;

namespace IxteMex.Api.Data.Orders
{
    [Flags]
    public enum IdentifierCodeHandlerFlags
    {
        NONE = 0,
        GENERIC_CODE = 1,
        PREORDER_CODE = 2,
        TECHNICAL_CODE = 4
    }
}
