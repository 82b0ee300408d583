namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// CheckSplitRequiredResult: enum of plug-in API V5.
    /// </summary>
    public enum CheckSplitRequiredResult
    {
        DoNotNeedSplit,
        SplitSilentlyRequired,
        SplitRequired
    }
}
