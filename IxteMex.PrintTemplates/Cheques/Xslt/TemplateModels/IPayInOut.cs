namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Pay in out as XSLT cheque templates see it.</summary>
    public interface IPayInOut
    {
        IChequeSettings Settings { get; }
        ICashChequeInfo Info { get; }
        decimal Sum { get; }
        bool IsPayIn { get; }
        bool IsChangePayIn { get; }
        string Comment { get; }
        string EventTypeName { get; }
        string AccountName { get; }
    }
}
