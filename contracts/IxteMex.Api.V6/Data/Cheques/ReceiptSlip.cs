using System.Xml.Linq;

namespace IxteMex.Api.Data.Cheques
{
    /// <summary>
    /// A slip a plug-in prints through the host's receipt printer: its markup document.
    /// </summary>
    public class ReceiptSlip
    {
        public XElement Doc { get; set; }
    }
}
