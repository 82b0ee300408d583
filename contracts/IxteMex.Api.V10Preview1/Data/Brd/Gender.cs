namespace IxteMex.Api.Data.Brd
{
    public enum Gender
    {
        Male,
        Female,
        NotSpecified,
    }
}
