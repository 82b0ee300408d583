/*
 * Holds a cafe session's number, opening time and cash register, keyed by the Guid Id kept in the
 * Entity base, and serializes them by hand: GetObjectData writes four named values and the private
 * constructor reads the same names back, passing Id to the base constructor.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Device;

namespace IxteMex.Api.V7Preview7.Data.Device
{
    [Serializable]
    internal sealed class CafeSession : Entity, ICafeSession
    {
        public CafeSession(Guid id) : base(id)
        {}

        public int             Number       { get; set; }

        public DateTime         OpenTime     { get; set; }

        public ICashRegisterInfo CashRegister { get; set; }

        #region ISerializable Members

        /// <summary>
        /// Deserialization constructor; every key it reads must have been written by GetObjectData,
        /// because SerializationInfo.GetValue throws SerializationException for a name that is not
        /// present.
        /// </summary>
        private CafeSession(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Number       = (int)info.GetValue("Number", typeof(int));
            OpenTime     = (DateTime)info.GetValue("OpenTime", typeof(DateTime));
            CashRegister = (ICashRegisterInfo)info.GetValue("CashRegister", typeof(ICashRegisterInfo));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Number", Number);
            info.AddValue("OpenTime", OpenTime);
            info.AddValue("CashRegister", CashRegister);
        }

        #endregion
    }
}
