namespace IxteMex.Api.Data.Brd
{
    public enum Gender
    {
        Unspecified,
        Male,
        Female,
        NOT_SELECTED,
        MALE,
        FEMALE,
        NotSpecified,
        None
    }
}
