namespace IxteMex.Api.V4.Data.Organization
{
    public enum OrderServiceType
    {
        Common
    }
}
