namespace IxteMex.Api.UI
{
    public enum PermissionsCheckMode
    {
    }
}
