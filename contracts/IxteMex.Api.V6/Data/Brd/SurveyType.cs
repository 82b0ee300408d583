namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// SurveyType as plug-in API V6 names it (the members of V5's and V7's, which V6's converter maps).
    /// </summary>
    public enum SurveyType
    {
        Common,
        Courier,
        Delivery,
        Operator
    }
}
