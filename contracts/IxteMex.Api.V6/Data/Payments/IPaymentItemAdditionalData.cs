namespace IxteMex.Api.Data.Payments
{
    /// <summary>
    /// IPaymentItemAdditionalData: interface of plug-in API V6.
    /// </summary>
    public interface IPaymentItemAdditionalData
    {

    }
}
