namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// WriteoffType as plug-in API V6 names it (members set by the converter the implementation lacks).
    /// </summary>
    public enum WriteoffType
    {
    }
}
