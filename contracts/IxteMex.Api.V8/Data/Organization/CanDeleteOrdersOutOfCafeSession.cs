namespace IxteMex.Api.Data.Organization
{
    public enum CanDeleteOrdersOutOfCafeSession
    {
        All,
        NotAllowed,
        WithoutWriteoffOnly,
    }
}
