namespace IxteMex.Api.Data.Orders
{
    public enum WriteoffType
    {
        WRITEOFF_RESULT,
        WRITEOFF_SCHEDULE,
        WRITEOFF_SCHEDULE_FROM_WRITEOFF,
        None,
        WriteoffResult,
        WriteoffSchedule,
        WriteoffScheduleFromWriteoff,
        Full,
        Partial,
        Scrap,
        Dish,
        Return,
        Alco,
        Cafe,
        User,
    }
}
