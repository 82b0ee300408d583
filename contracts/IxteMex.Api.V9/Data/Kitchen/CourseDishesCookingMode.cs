namespace IxteMex.Api.Data.Kitchen
{
    public enum CourseDishesCookingMode
    {
        Simultaneously,
        ByCourses,
        InSpecifiedSequence
    }
}
