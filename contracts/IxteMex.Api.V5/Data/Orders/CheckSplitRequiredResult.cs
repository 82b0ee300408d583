namespace IxteMex.Api.V5.Data.Orders
{
    public enum CheckSplitRequiredResult
    {
        DoNotNeedSplit,
        SplitSilentlyRequired,
        SplitRequired
    }
}
