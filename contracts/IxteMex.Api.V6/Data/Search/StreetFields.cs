namespace IxteMex.Api.Data.Search
{
    /// <summary>
    /// StreetFields: enum of plug-in API V6.
    /// </summary>
    public enum StreetFields
    {

    }
}
