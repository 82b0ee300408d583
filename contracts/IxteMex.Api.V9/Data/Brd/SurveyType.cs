namespace IxteMex.Api.Data.Brd
{
    public enum SurveyType
    {
    }
}
