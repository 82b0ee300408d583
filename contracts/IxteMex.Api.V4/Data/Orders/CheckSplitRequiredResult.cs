namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// CheckSplitRequiredResult: enum of plug-in API V4.
    /// </summary>
    public enum CheckSplitRequiredResult
    {
        NotNeeded,
        Optional,
        Mandatory
    }
}
