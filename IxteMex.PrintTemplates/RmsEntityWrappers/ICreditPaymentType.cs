namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Credit payment type.</summary>
    public interface ICreditPaymentType : IPaymentType
    {
    }
}
