namespace IxteMex.Api.Data.Settings
{
    public enum AddressShowType
    {
        NoValue,
        City,
        International,
        NoPostCode,
        None,
        NoPostcode,
        Undefined,
        REMOVE,
        CITY,
        INTERNATIONAL,
        NOPOSTCODE,
        LEGACY,
        Unknown
    }
}
