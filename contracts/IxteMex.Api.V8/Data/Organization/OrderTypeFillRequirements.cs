namespace IxteMex.Api.Data.Organization
{
    public enum OrderTypeFillRequirements
    {
        Both,
        None,
        Room,
        Table,
    }
}
