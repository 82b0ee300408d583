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
        Any,
        CHECK_ANY_PERMISSION,
        SELF_AFFECTED,
        NO_CHECK,
        All,
        NonEmptyBitMask,
        AtLeastOneIsGiven,
        AtLeastOne,
        RequireAllGranted,
        Throw,
    }
}
