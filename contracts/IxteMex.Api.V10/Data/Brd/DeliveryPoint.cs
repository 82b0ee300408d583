using System;

namespace IxteMex.Api.Data.Brd
{
    [Serializable]
    public class DeliveryPoint
    {
    }
}
