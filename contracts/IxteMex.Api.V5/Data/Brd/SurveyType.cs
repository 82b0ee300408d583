namespace IxteMex.Api.V5.Data.Brd
{
    public enum SurveyType
    {

    }
}
