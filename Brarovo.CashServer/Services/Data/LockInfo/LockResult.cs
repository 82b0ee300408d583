using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Data.LockInfo
{
    /// <summary>
    /// Результат применения блокировки.
    /// </summary>
    [DataContract]
    public sealed class LockResult
    {
        #region public properties

        /// <summary>
        /// Тип результата блокировки.
        /// </summary>
        [DataMember]
        public LockResultType ResultType { get; set; }

        /// <summary>
        /// Идентификатор объекта (если он был создан).
        /// </summary>
        [DataMember]
        public Guid LockedObjectId { get; set; }

        /// <summary>
        /// Идентификатор терминала, который заблокировал объект (если такой терминал уже имеется).
        /// </summary>
        [DataMember]
        public Guid LockedTerminalId { get; set; }

        /// <summary>
        /// Идентификатор пользователя, который заблокировал объект (если такой пользователь уже имеется).
        /// </summary>
        [DataMember]
        public Guid LockedUserId { get; set; }

        #endregion
        #region methods

        /// <summary>
        /// Guid.Empty is printed as "[empty]", so an unset terminal, user or object id is easy to
        /// tell apart in logs.
        /// </summary>
        public override string ToString()
        {
            var idFormatter = (Func<Guid, string>)(id => id == Guid.Empty ? "[empty]" : id.ToString());
            return
                $"Result: {ResultType} LockedTerminalId: {idFormatter(LockedTerminalId)} LockedUserId: {idFormatter(LockedUserId)}  ObjectId: {idFormatter(LockedObjectId)}";
        }

        #endregion
    }
}
