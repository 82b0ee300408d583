using System;

namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// WriteoffType: enum of plug-in API V4.
    /// </summary>
    [Flags]
    public enum WriteoffType
    {
        Nowriteoff=0,
        Cafe=1,
        DefaultUser=2,
        SelectedUser=4
    }
}
