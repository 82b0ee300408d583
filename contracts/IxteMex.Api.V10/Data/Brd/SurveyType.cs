namespace IxteMex.Api.Data.Brd
{
    public enum SurveyType
    {
        Common,
        Courier,
        DeliveryFood,
        DeliveryOperator,
    }
}
