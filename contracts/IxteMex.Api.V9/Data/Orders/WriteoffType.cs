using System;

namespace IxteMex.Api.Data.Orders
{
    [Flags]
    public enum WriteoffType
    {
        None = 0,
        BeforeOrder = 1,
        AfterOrder = 2,
        WithError = 4,
        UserPayment = 8,
        IncomingPosting = 16
    }
}
