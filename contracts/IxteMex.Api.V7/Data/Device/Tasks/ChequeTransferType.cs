namespace IxteMex.Api.Data.Device.Tasks
{
    public enum ChequeTransferType
    {
        Product,
        Work,
        Service,
        Rate,
        PaymentForResultOfIntellectualActivities,
        PropertyRight,
        ProvidingPropertyRightForUse,
    }
}
