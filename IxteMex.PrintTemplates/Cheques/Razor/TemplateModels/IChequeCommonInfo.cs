using System;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Header data every printed cheque carries.</summary>
    public interface IChequeCommonInfo {
        DateTime CurrentTime { get; }
        IUser CurrentUser { get; }
        IGroup Group { get; }
        ICafeSetup CafeSetup { get; }
        string CurrentTerminal { get; }
    }
}
