namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>One line of a VAT invoice.</summary>
    public interface IDetailedVatInvoiceItem {
        string Name { get; }
        decimal Amount { get; }
        decimal Sum { get; }
        decimal VatRate { get; }
        decimal SumWithVat { get; }
    }
}
