using System;
using System.Xml.Linq;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class ShortenedChequeExtensions
    {
        public XElement BeforeCheque { get; set; }
        public XElement AfterCheque { get; set; }
    }
}
