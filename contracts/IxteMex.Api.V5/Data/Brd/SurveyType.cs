namespace IxteMex.Api.V5.Data.Brd
{
    /// <summary>
    /// SurveyType: enum of plug-in API V5.
    /// </summary>
    public enum SurveyType
    {
        Common,
        Courier,
        Delivery,
        Operator
    }
}
