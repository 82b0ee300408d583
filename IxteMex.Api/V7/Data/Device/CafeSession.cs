extern alias IxteMexApiV7;
#region using

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV7::IxteMex.Api.Data.Device;

#endregion

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Device
{
    /// <summary>
    /// Смена
    /// </summary>
    [Serializable]
    internal sealed class CafeSession : Api.Data.Entity, ICafeSession, ISerializable, IxteMexApiV7::IxteMex.Api.Data.Common.IEntity
    {
        #region Constructor

        /// <summary>
        /// Creates a shift under the given id. Number, OpenTime and CashRegister keep their
        /// defaults until a caller sets them.
        /// </summary>
        public CafeSession(Guid id) :
            base(id)
        {
            // Пусто
        }

        #endregion

        #region Public members

        /// <summary>
        /// Номер смены.
        /// </summary>
        public int Number  { get; set; }

        /// <summary>
        /// Время открытия смены.
        /// </summary>
        public DateTime OpenTime { get; set; }

        /// <summary>
        /// Касса, к которой привязана смена. Если смена открыта не на кассе (например, на кассире без кассы), то Null.
        /// </summary>
        public ICashRegisterInfo CashRegister { get; set; }

        #endregion

        #region ISerializable Implementation

        /// <summary>
        /// The formatter uses this reflection-only constructor. Keys must match GetObjectData
        /// exactly.
        /// </summary>
        private CafeSession(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Number = (int)info.GetValue("Number", typeof(int));
            OpenTime = (DateTime)info.GetValue("OpenTime", typeof(DateTime));
            // CashRegister may be null for a shift that has no register. The cast then yields null
            // and nothing fails. Otherwise the register is rebuilt as a nested part of the same
            // graph.
            CashRegister = (ICashRegisterInfo)info.GetValue("CashRegister", typeof(ICashRegisterInfo));
        }

        /// <summary>
        /// Метод, вызываемый для сериализации объекта.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected before any value is written.
            if (info == null) { throw new ArgumentNullException(@"info"); }

            info.AddValue("Id", Id);
            info.AddValue("Number", Number);
            info.AddValue("OpenTime", OpenTime);
            // The whole register object is written, not just its id. Its runtime type therefore
            // has to be serializable.
            info.AddValue("CashRegister", CashRegister);
        }

        #endregion

        #region IEntity Implementation

        /// <summary>
        /// Explicit IEntity.Id forwards to the base Id so both views report one identifier.
        /// </summary>
        Guid IxteMexApiV7::IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }
}
