namespace IxteMex.Api.Data.Orders
{
    /// <summary>How the intervals of a rate schedule are timed: relative or absolute.</summary>
    public enum ServiceTimingMode
    {
        Absolute,
        Relative
    }
}
