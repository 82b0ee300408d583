/*
 * Holds a cafe session's number, opening time, cash register and responsible manager, and carries
 * them through .NET runtime serialization. The private constructor rebuilds an instance from the
 * named values that GetObjectData writes, so both sides must use the same key strings. Keys are
 * looked up by name, so their order does not matter.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V8.Data.Device
{
    [Serializable]
    internal sealed class CafeSession : Entity, ICafeSession, ISerializable
    {
        public CafeSession(Guid id) : base(id) {}

        public int Number { get; set; }

        public DateTime OpenTime { get; set; }

        public ICashRegisterInfo CashRegister { get; set; }

        public IUser ResponsibleManager { get; set; }

        #region Serialization

        /// <summary>
        /// The Id is read inside the base-constructor call because Entity takes it at construction,
        /// before the body sets the other properties.
        /// </summary>
        private CafeSession(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            Number = (int) info.GetValue("Number", typeof (int));
            OpenTime = (DateTime) info.GetValue("OpenTime", typeof (DateTime));
            // CashRegister and ResponsibleManager are stored as object references, so the
            // formatter writes the referenced objects with their runtime types, and those types
            // must be serializable too.
            CashRegister = (ICashRegisterInfo) info.GetValue("CashRegister", typeof (ICashRegisterInfo));
            ResponsibleManager = (IUser) info.GetValue("ResponsibleManager", typeof (IUser));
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
            info.AddValue("ResponsibleManager", ResponsibleManager);
        }

        #endregion // ==== Serialization ============================================================================================================================
    }
}
