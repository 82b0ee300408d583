/*
 * Contract pairing the revision a client expected with the revision available, both held as int
 * values.
 */
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.CommonEntities.ServiceContracts
{
    [DataContract]
    internal sealed class RevisionMismatch
    {
        [DataMember]
        public int ClientExpectedRevision { get; set; }

        [DataMember]
        public int AvailableRevision { get; set; }
    }
}
