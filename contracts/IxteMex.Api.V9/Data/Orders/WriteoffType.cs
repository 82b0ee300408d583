using System;

namespace IxteMex.Api.Data.Orders
{
    [Flags]
    public enum WriteoffType
    {
        None,
        BeforeOrder,
        AfterOrder,
        WithError
    }
}
