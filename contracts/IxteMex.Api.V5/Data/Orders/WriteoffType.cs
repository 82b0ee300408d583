using System;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// WriteoffType: enum of plug-in API V5.
    /// </summary>
    [Flags]
    public enum WriteoffType
    {
        Normal=1,
        Sandglass=2,
        Supply=4
    }
}
