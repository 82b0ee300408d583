namespace IxteMex.Api.Data.Brd
{
    public enum Gender
    {
        FEMALE,
        MALE,
        NONE,
    }
}
