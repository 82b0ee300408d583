using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Ffd correction task as print templates see it.</summary>
    public interface IFfdCorrectionTask : IChequeTask {
        CorrectionReason CorrectionReason { get; }
        string DocumentDate { get; }
        string DocumentNumber { get; }
        string AdditionalChequeAttribute { get; }
    }
}
