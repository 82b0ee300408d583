namespace IxteMex.Api.Data.Brd
{
    public enum Gender
    {
        Female,
        Male,
        NA,
        Undefined,
    }
}
