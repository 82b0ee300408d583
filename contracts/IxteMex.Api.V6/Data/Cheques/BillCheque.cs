using System;
using System.Xml.Linq;

namespace IxteMex.Api.Data.Cheques
{
    /// <summary>
    /// Markup a plug-in adds around the header and the footer of a bill cheque.
    /// </summary>
    [Serializable]
    public sealed class BillCheque
    {
        public XElement BeforeHeader { get; set; }

        public XElement AfterHeader { get; set; }

        public XElement BeforeFooter { get; set; }

        public XElement AfterFooter { get; set; }
    }
}
