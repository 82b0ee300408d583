using System;

namespace IxteMex.Api.Data.Orders
{
    [Flags]
    public enum WriteoffType
    {
        None = 0,
        WriteoffResult = 1,
        WriteoffSchedule = 2,
        WriteoffScheduleFromWriteoff = 4,
    }
}
