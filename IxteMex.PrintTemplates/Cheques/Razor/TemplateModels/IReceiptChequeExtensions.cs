using System.Collections.Generic;
using System.Xml.Linq;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Markup that plug-ins add before and after a receipt.</summary>
    public interface IReceiptChequeExtensions {
        IEnumerable<XElement> BeforeCheque { get; }
        IEnumerable<XElement> AfterCheque { get; }
    }
}
