using System;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Cafe session a cheque belongs to.</summary>
    public interface ICafeSession {
        int Number { get; }
        DateTime OpenTime { get; }
        int CashRegisterNumber { get; }
    }
}
