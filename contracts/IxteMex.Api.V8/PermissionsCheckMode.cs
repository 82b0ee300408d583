namespace IxteMex.Api
{
    public enum PermissionsCheckMode
    {
        Any,
    }
}
