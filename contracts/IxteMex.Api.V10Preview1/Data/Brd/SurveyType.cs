namespace IxteMex.Api.Data.Brd
{
    public enum SurveyType
    {
        Common,
        Courier,
        DeliveryFood,
        DeliveryOperator,
        COMMON,
        COURIER,
        DELIVERY_FOOD,
        DELIVERY_OPERATOR,
    }
}
