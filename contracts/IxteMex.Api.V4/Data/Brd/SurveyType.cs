namespace IxteMex.Api.V4.Data.Brd
{
    public enum SurveyType
    {

    }
}
