namespace IxteMex.Api.V4.Data.Organization
{
    /// <summary>
    /// OrderServiceType: enum of plug-in API V4.
    /// </summary>
    public enum OrderServiceType
    {
        Common
    }
}
