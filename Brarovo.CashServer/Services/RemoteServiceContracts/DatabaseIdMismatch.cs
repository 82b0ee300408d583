/*
 * Data contract reporting a database id mismatch as the actual id and the wrong one.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.RemoteServiceContracts {
    [DataContract]
    internal sealed class DatabaseIdMismatch {
        [DataMember]
        public Guid ActualDatabaseId { get; set; }

        [DataMember]
        public Guid WrongDatabaseId { get; set; }
    }
}
