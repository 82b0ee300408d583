namespace IxteMex.Api.Data.Settings
{
    public enum AddressShowType
    {
        CITY,
        INTERNATIONAL,
        NONE,
        NOPOSTCODE,
    }
}
