namespace IxteMex.Api.Data.Settings
{
    public enum AddressShowType
    {
        UNKNOWN,
        CITY,
        INTERNATIONAL,
        NOPOSTCODE,
        LEGACY,
    }
}
