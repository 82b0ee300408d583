namespace IxteMex.Api
{
    public enum PermissionsCheckMode
    {
        ALL,
        ANY,
        CheckAny,
        NEED_ALL,
        Or,
        RaiseException,
    }
}
