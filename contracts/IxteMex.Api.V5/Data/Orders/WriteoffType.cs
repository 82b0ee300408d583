using System;

namespace IxteMex.Api.V5.Data.Orders
{
    [Flags]
    public enum WriteoffType
    {
        Normal=1,
        Sandglass=2,
        Supply=4
    }
}
