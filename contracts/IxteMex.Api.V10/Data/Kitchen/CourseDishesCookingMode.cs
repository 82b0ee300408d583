namespace IxteMex.Api.Data.Kitchen
{
    public enum CourseDishesCookingMode
    {
        StartAllDishesTogether,
        StartDishesByCookingTime,
        EndDishesTogether,
    }
}
