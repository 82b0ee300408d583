using System;

namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// RateSchedule: class of plug-in API V6.
    /// </summary>
    [Serializable]
    public sealed class RateSchedule
    {

    }
}
