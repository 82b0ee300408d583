namespace IxteMex.Api.Data.Common
{
    public enum EntityEventType
    {
        Updated,
        INSERT,
        UPDATE,
        DELETE
    }
}
