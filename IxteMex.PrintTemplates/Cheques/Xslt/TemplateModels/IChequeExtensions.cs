using System.Collections.Generic;
using System.Xml.Linq;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Cheque extensions as XSLT cheque templates see it.</summary>
    public interface IChequeExtensions
    {
        IEnumerable<XElement> BeforeHeader { get; }
        IEnumerable<XElement> AfterHeader { get; }
        IEnumerable<XElement> BeforeFooter { get; }
        IEnumerable<XElement> AfterFooter { get; }
    }
}
