/*
 * Data contract for one customer email address, with a comment and an IsMain flag.
 */
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.CommonEntities.ServiceContracts
{
    [DataContract]
    public sealed class Email
    {
        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public bool IsMain { get; set; }

        [DataMember]
        public string Comment { get; set; }
    }
}
