namespace IxteMex.Api.Data.Organization
{
    /// <summary>
    /// CanDeleteOrdersOutOfCafeSession as plug-in API V6 names it.
    /// </summary>
    public enum CanDeleteOrdersOutOfCafeSession
    {
        NOT_ALLOWED,
        WITHOUT_WRITEOFF_ONLY,
        ALL
    }
}
