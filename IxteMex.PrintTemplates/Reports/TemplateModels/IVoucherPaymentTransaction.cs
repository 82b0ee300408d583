namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Payment transaction with vouchers.</summary>
    public interface IVoucherPaymentTransaction : IOrderPaymentTransaction
    {
        decimal Nominal { get; }
        int VouchersNum { get; }
    }
}
