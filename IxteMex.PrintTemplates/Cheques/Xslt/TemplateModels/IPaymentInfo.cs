namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Payment info as XSLT cheque templates see it.</summary>
    public interface IPaymentInfo
    {
        string Name { get; }
        decimal Sum { get; }
        bool IsCash { get; }
        bool IsCard { get; }
        string CounteragentName { get; }
        string CounteragentCardNumber { get; }
    }
}
