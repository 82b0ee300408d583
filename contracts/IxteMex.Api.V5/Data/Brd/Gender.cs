namespace IxteMex.Api.V5.Data.Brd
{
    public enum Gender
    {
        None,
        Male,
        Female
    }
}
