using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Data.LockInfo
{
    /// <summary>
    /// Содержит информацию о блокировшике объекта.
    /// </summary>
    [DataContract]
    public sealed class LockInfo
    {
        #region public properties

        /// <summary>
        /// Идентификатор пользователя, который заблокировал объект.
        /// </summary>
        [DataMember]
        public Guid LockedUserId { get; set; }

        /// <summary>
        /// Идентификатор терминала, который заблокировал объект.
        /// </summary>
        [DataMember]
        public Guid LockedTerminalId { get; set; }

        #endregion
        #region public methods

        /// <summary>
        /// Produces a log line with both ids in the form "LockedUserId: &lt;guid&gt;
        /// LockedTerminalId: &lt;guid&gt;".
        /// </summary>
        public override string ToString()
        {
            return string.Format("LockedUserId: {0} LockedTerminalId: {1}", LockedUserId, LockedTerminalId);
        }

        #endregion
    }
}
