using System;
using System.Xml.Linq;

namespace IxteMex.Api.V5.Data.Cheques
{
    /// <summary>
    /// What a plug-in adds to a bill cheque when it is printed.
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
