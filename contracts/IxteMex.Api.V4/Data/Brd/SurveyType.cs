namespace IxteMex.Api.V4.Data.Brd
{
    /// <summary>
    /// SurveyType: enum of plug-in API V4.
    /// </summary>
    public enum SurveyType
    {

    }
}
