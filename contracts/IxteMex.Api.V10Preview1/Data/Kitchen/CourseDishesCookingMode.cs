namespace IxteMex.Api.Data.Kitchen
{
    public enum CourseDishesCookingMode
    {
        BySchedule,
        AfterPreviousCourseInTable,
        AtTheSameTime,
    }
}
