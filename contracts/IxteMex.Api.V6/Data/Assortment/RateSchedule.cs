using System;

namespace IxteMex.Api.Data.Assortment
{
    [Serializable]
    public sealed class RateSchedule
    {

    }
}
