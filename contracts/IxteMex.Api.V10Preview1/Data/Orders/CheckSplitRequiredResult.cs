namespace IxteMex.Api.Data.Orders
{
    public enum CheckSplitRequiredResult
    {
        NotRequired,
        Required,
        RequiredWithAsk,
    }
}
