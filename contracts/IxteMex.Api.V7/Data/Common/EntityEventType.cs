namespace IxteMex.Api.Data.Common
{
    public enum EntityEventType
    {
        DELETE,
        INSERT,
        UPDATE,
        Updated,
    }
}
