namespace IxteMex.Api.Data.Orders
{
    /// <summary>Whether a rate schedule's intervals count from the start of the service or by the clock.</summary>
    public enum ServiceTimingMode
    {
        Absolute,
        Relative
    }
}
