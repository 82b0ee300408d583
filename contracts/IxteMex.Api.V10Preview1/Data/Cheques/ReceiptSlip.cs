using System;
using System.Xml.Linq;

namespace IxteMex.Api.Data.Cheques
{
    [Serializable]
    public class ReceiptSlip
    {
        public XElement Doc { get; set; }
    }
}
