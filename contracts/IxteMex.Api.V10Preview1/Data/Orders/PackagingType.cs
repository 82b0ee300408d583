using System;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class PackagingType
    {
    }
}
