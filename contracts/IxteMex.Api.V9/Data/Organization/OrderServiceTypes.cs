namespace IxteMex.Api.Data.Organization
{
    public enum OrderServiceTypes
    {
    }
}
