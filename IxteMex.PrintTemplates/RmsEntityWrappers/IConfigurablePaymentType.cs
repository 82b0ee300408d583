namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Payment type configured on top of a base payment type.</summary>
    public interface IConfigurablePaymentType : IPaymentType
    {
        IPaymentType BasePaymentType { get; }
    }
}
