using System;

namespace IxteMex.Api.V4.Data.Orders
{
    [Flags]
    public enum WriteoffType
    {
        Nowriteoff=0,
        Cafe=1,
        DefaultUser=2,
        SelectedUser=4
    }
}
