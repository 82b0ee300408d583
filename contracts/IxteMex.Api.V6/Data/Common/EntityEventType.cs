namespace IxteMex.Api.Data.Common
{
    /// <summary>
    /// EntityEventType as plug-in API V6 names it.
    /// </summary>
    public enum EntityEventType
    {
        INSERT,
        DELETE,
        UPDATE
    }
}
