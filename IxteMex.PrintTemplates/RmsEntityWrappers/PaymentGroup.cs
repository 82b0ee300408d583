namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Payment group as printed.</summary>
    public enum PaymentGroup
    {
        Cash,
        CreditCard,
        NonCash,
        Credit
    }
}
