namespace IxteMex.Api.V4.Data.Orders
{
    public enum CheckSplitRequiredResult
    {
        NotNeeded,
        Optional,
        Mandatory
    }
}
