namespace IxteMex.Model.Kitchen
{
    /// <summary>
    /// Course numbers of kitchen items (course 0 is the VIP course).
    /// </summary>
    internal static class Course
    {
        public const int COURSE_1 = 1;
    }
}
