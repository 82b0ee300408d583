namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// CheckSplitRequiredResult as plug-in API V6 names it.
    /// </summary>
    public enum CheckSplitRequiredResult
    {
        NoNeed,
        ChoiceNeeded,
        NeedToSplit
    }
}
