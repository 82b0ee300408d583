/*
 * The minimal timing contract shared by cookable kitchen items: time already elapsed and time
 * left, both as TimeSpan.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface ICookingUnit
    {
        TimeSpan TimeLeft { get; }

        TimeSpan ElapsedTime { get; }
    }
}
