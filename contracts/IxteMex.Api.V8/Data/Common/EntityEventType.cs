namespace IxteMex.Api.Data.Common
{
    public enum EntityEventType
    {
        CREATED,
        Changed,
        DELETED,
        UPDATED,
        Updated,
    }
}
