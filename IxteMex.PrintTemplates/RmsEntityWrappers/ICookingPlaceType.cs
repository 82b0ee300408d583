using System;

namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Cooking place type with its normal and peak cooking times.</summary>
    public interface ICookingPlaceType
    {
        string Name { get; }
        TimeSpan CookingTimeNormal { get; }
        TimeSpan CookingTimePeak { get; }
    }
}
