namespace IxteMex.Api.Data.Common
{
    public enum EntityEventType
    {
        CREATED,
        DELETED,
        UPDATED,
    }
}
