using System;

namespace IxteMex.Api.Data.Brd.WebDeliveryRestrictions
{
    [Serializable]
    public class OrderLocation
    {
    }
}
