using System;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Data of a cash (fiscal) cheque: cashier, time and cafe session.</summary>
    public interface ICashChequeInfo {
        bool IsForReport { get; }
        IUser Cashier { get; }
        DateTime OperationTime { get; }
        ICafeSession Session { get; }
    }
}
