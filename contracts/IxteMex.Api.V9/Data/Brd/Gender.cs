namespace IxteMex.Api.Data.Brd
{
    public enum Gender
    {
        NOT_SELECTED,
        MALE,
        FEMALE,
        Male,
        Female,
        NotSpecified
    }
}
