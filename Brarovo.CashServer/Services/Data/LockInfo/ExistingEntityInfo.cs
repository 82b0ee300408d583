using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Data.LockInfo
{
    /// <summary>
    /// Содержит информацию о состоянии объекта необходимую для проверки
    /// его блокировки.
    /// </summary>
    [DataContract]
    public sealed class ExistingEntityInfo
    {
        #region public properties

        /// <summary>
        /// Идентификатор сущности Front'а.
        /// </summary>
        [DataMember]
        public Guid Id { get; set; }

        /// <summary>
        /// Ревизия объекта.
        /// </summary>
        [DataMember]
        public int SyncRevision { get; set; }

        #endregion

        #region public methods

        /// <summary>
        /// Produces a log line such as "Id: &lt;guid&gt; SyncRevision: 5".
        /// </summary>
        public override string ToString()
        {
            return string.Format("Id: {0} SyncRevision: {1}", Id, SyncRevision);
        }

        #endregion
    }
}
