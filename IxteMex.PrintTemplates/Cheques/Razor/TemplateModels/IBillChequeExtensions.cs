using System.Collections.Generic;
using System.Xml.Linq;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Markup that plug-ins add around the header and footer of a bill.</summary>
    public interface IBillChequeExtensions {
        IEnumerable<XElement> BeforeHeader { get; }
        IEnumerable<XElement> AfterHeader { get; }
        IEnumerable<XElement> BeforeFooter { get; }
        IEnumerable<XElement> AfterFooter { get; }
    }
}
