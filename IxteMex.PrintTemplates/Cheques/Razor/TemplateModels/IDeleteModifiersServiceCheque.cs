using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Delete modifiers service cheque as print templates see it.</summary>
    public interface IDeleteModifiersServiceCheque : IServiceChequeBase {
        string DeleteReason { get; }
        IEnumerable<IModifierEntry> ModifierEntries { get; }
    }
}
