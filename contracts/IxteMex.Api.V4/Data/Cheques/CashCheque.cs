using System;
using System.Xml.Linq;

namespace IxteMex.Api.V4.Data.Cheques
{
    /// <summary>
    /// What a plug-in adds to a cash cheque when it is printed.
    /// </summary>
    [Serializable]
    public sealed class CashCheque
    {
        public XElement BeforeCheque { get; set; }

        public XElement AfterCheque { get; set; }
    }
}
