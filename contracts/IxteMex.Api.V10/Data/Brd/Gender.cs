namespace IxteMex.Api.Data.Brd
{
    public enum Gender
    {
        FEMALE,
        Female,
        MALE,
        Male,
        NotSpecified,
        UNDEFINED,
        Other,
    }
}
