namespace IxteMex.Api.Data.Organization
{
    public enum CanDeleteOrdersOutOfCafeSession
    {
        ALL,
        NOT_ALLOWED,
        WITHOUT_WRITEOFF_ONLY,
    }
}
