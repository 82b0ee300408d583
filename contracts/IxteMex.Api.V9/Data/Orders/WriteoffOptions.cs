using System;

namespace IxteMex.Api.Data.Orders
{
    public enum WriteoffOptions
    {
        WriteoffType,
        Type,
        RemovalType,
        User
    }
}
