namespace IxteMex.Api.Common.Security
{
    public enum PermissionsCheckMode
    {
        AtLeastOneMode,
        AllPermissionsMode
    }
}
