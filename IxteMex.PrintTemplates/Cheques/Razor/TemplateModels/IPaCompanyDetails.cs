namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Details of the payment service provider company.</summary>
    public interface IPaCompanyDetails {
        string DocumentNumber { get; }
        string CupCode { get; }
        string CigCode { get; }
    }
}
