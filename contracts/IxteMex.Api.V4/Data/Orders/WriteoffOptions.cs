using System;

namespace IxteMex.Api.V4.Data.Orders
{
    [Serializable]
    public sealed class WriteoffOptions
    {

    }
}
