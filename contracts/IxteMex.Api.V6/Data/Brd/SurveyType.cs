namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// SurveyType as plug-in API V6 names it (members set by the converter the implementation lacks).
    /// </summary>
    public enum SurveyType
    {
    }
}
