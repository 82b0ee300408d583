namespace IxteMex.Api.V4.Data.Brd
{
    /// <summary>
    /// SurveyType: enum of plug-in API V4.
    /// </summary>
    public enum SurveyType
    {
        // The types V4's survey converter names (V5's table).
        Common,
        Courier,
        Delivery,
        Operator
    }
}
