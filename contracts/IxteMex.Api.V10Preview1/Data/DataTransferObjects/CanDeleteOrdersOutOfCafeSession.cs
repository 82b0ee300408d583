namespace IxteMex.Api.Data.DataTransferObjects
{
    public enum CanDeleteOrdersOutOfCafeSession
    {
        ALL,
        NOT_ALLOWED,
        WITHOUT_WRITEOFF_ONLY,
        NotAllowed,
        AllowedOnlyWithoutWriteoff,
        Allowed,
    }
}
