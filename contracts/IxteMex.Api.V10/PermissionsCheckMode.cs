namespace IxteMex.Api
{
    public enum PermissionsCheckMode
    {
        Any,
        SELF_AFFECTED,
        NO_CHECK,
        NonEmptyBitMask,
    }
}
