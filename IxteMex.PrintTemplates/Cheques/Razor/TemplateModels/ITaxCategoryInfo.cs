namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Sums of one tax category on a cheque.</summary>
    public interface ITaxCategoryInfo {
        string Name { get; }
        decimal SumWithoutVat { get; }
        decimal VatPercent { get; }
        decimal VatSum { get; }
    }
}
