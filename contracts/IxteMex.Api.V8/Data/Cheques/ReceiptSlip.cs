using System;
using System.Xml.Linq;

namespace IxteMex.Api.Data.Cheques
{
    /// <summary>
    /// A slip a plug-in hands to the receipt printer: its markup.
    /// </summary>
    [Serializable]
    public class ReceiptSlip
    {
        public XElement Doc { get; set; }
    }
}
