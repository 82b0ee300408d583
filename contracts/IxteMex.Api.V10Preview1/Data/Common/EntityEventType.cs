namespace IxteMex.Api.Data.Common
{
    public enum EntityEventType
    {
        Created,
        Updated,
        Deleted,
    }
}
