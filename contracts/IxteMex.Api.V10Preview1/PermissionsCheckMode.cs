namespace IxteMex.Api
{
    public enum PermissionsCheckMode
    {
        All,
        Any,
    }
}
