/*
 * A data contract that sends two database ids side by side: the one the client expected and the
 * actual one.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.CommonEntities.ServiceContracts
{
    [DataContract]
    public sealed class DatabaseIdMismatch
    {
        [DataMember]
        public Guid ClientExpectedDatabaseId { get; set; }

        [DataMember]
        public Guid ActualDatabaseId { get; set; }
    }
}
