namespace IxteMex.Api.Data.Organization
{
    /// <summary>
    /// OrderTypeFillRequirements as plug-in API V6 names it.
    /// </summary>
    public enum OrderTypeFillRequirements
    {
        ALL_ORDER_TYPES_MUST_BE_FILLED,
        BANQUET_ONLY_MUST_BE_FILLED,
        DELIVERY_ONLY_MUST_BE_FILLED,
        NOTHING_MUST_BE_FILLED
    }
}
