namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Voucher payment type.</summary>
    public interface IVoucherPaymentType : INonCashPaymentType
    {
        bool IsAmountNominal { get; }
    }
}
