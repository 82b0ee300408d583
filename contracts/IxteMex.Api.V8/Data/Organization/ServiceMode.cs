namespace IxteMex.Api.Data.Organization
{
    public enum ServiceMode
    {
        Local,
        Remote,
    }
}
