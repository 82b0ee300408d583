namespace IxteMex.Api.Data.Kitchen
{
    public enum CourseDishesCookingMode
    {
        AfterPreviousCourseInTable,
        AtTheSameTime,
        BySchedule,
        StartAllDishesTogether,
        StartDishesByCookingTime,
        EndDishesTogether,
    }
}
