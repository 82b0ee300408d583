namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Non-cash payment type.</summary>
    public interface INonCashPaymentType : IPaymentType
    {
        IDiscountType ReplaceDiscount { get; }
    }
}
