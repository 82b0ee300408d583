namespace IxteMex.Api.Data.Documents
{
    public enum DocumentType
    {
        NONE,
        CASH_RECEIPT,
        CHECK,
        WRITEOFF_ACT,
        CHEQUE,
        RETURN_RECEIPT,
        FISCAL_RETURN_RECEIPT,
        FISCAL_PREPAYMENT_RECEIPT,
        FISCAL_PAYMENT_RECEIPT
    }
}
