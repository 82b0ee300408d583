using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Kitchen
{
    public interface ITimePeakInterval
    {
        TimeSpan Begin { get; }
        TimeSpan End { get; }
        ICollection<DayOfWeek> DaysOfWeek { get; }
    }
}
