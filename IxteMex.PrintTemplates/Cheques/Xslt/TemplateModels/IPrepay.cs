namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Prepay as XSLT cheque templates see it.</summary>
    public interface IPrepay
    {
        IChequeSettings Settings { get; }
        ICashChequeInfo Info { get; }
        bool IsReturn { get; }
        decimal Sum { get; }
        string WaiterName { get; }
        int OrderNumber { get; }
        string PaymentTypeName { get; }
    }
}
