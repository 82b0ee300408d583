/*
 * Data contract carrying the main cash and terminal revision numbers of a revision mismatch.
 */
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.RemoteServiceContracts {
    [DataContract]
    internal sealed class CommonEntitiesMainCashLocalRevisionMismatch {
        [DataMember]
        public int MainCashRevision { get; set; }

        [DataMember]
        public int TerminalRevision { get; set; }
    }
}
