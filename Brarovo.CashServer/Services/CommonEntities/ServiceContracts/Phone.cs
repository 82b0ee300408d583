/*
 * Data contract for one customer phone number, with a comment and an IsMain flag, shaped like
 * Email.
 */
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.CommonEntities.ServiceContracts
{
    [DataContract]
    public sealed class Phone
    {
        [DataMember]
        public string Number { get; set; }

        [DataMember]
        public string Comment { get; set; }

        [DataMember]
        public bool IsMain { get; set; }
    }
}
