using System;
using System.Xml.Linq;

namespace IxteMex.Api.Data.Cheques
{
    /// <summary>
    /// Markup a plug-in adds before and after a cash cheque.
    /// </summary>
    [Serializable]
    public sealed class CashCheque
    {
        public XElement BeforeCheque { get; set; }

        public XElement AfterCheque { get; set; }
    }
}
