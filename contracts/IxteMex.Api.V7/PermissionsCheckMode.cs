namespace IxteMex.Api
{
    public enum PermissionsCheckMode
    {
        ONLINE_OFFLINE,
        ONLINE,
    }
}
