namespace IxteMex.Api.Data.Security
{
    public enum PermissionsCheckMode
    {
        Any,
    }
}
