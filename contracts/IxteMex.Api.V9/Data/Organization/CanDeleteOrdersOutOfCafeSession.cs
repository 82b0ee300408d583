namespace IxteMex.Api.Data.Organization
{
    public enum CanDeleteOrdersOutOfCafeSession
    {
        NOT_ALLOWED,
        WITHOUT_WRITEOFF_ONLY,
        ALL
    }
}
