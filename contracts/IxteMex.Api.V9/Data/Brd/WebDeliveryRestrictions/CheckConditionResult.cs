namespace IxteMex.Api.Data.Brd.WebDeliveryRestrictions
{
    public class CheckConditionResult
    {
    }
}
