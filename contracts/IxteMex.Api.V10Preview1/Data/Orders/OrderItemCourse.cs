namespace IxteMex.Api.Data.Orders
{
    public enum OrderItemCourse
    {
        NotSpecified,
        Undefined,
        NotSet,
        DEFAULT,
        DontIncludeCourses,
        Unknown,
        Default,
    }
}
