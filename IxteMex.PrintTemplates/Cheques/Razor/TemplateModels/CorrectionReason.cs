namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Reason of a correction cheque.</summary>
    public enum CorrectionReason {
        Selfreveal,
        DecisionOrOrderByTaxAuthorities
    }
}
