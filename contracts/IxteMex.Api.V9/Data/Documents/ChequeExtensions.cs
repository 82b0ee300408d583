using System;

namespace IxteMex.Api.Data.Documents
{
    [Serializable]
    public class ChequeExtensions
    {
        public System.Xml.Linq.XElement BeforeHeader { get; set; }
        public System.Xml.Linq.XElement AfterHeader { get; set; }
        public System.Xml.Linq.XElement BeforeFooter { get; set; }
        public System.Xml.Linq.XElement AfterFooter { get; set; }
    }
}
