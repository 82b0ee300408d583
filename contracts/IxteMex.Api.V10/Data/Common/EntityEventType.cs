namespace IxteMex.Api.Data.Common
{
    public enum EntityEventType
    {
        INSERT,
        UPDATE,
        DELETE,
    }
}
