namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// Gender as plug-in API V6 names it.
    /// </summary>
    public enum Gender
    {
        NOT_SET,
        MALE,
        FEMALE
    }
}
