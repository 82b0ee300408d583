namespace IxteMex.Api.Data.Search
{
    public enum StreetFields
    {
        Braratro6Id,
        Name,
    }
}
