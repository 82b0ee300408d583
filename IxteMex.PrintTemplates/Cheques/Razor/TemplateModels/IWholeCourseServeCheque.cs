using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Whole course serve cheque as print templates see it.</summary>
    public interface IWholeCourseServeCheque : IServiceChequeBase {
        int Course { get; }
        IEnumerable<IOrderEntry> Entries { get; }
    }
}
