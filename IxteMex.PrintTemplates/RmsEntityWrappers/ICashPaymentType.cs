namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Cash payment type.</summary>
    public interface ICashPaymentType : IPaymentType
    {
    }
}
