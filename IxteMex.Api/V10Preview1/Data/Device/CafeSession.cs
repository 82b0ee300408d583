/*
 * Carries one session record (number, opening time, cash register, responsible manager) behind the
 * ICafeSession interface and copies it through .NET custom serialization. GetObjectData writes
 * each property under a fixed string key and the private constructor reads the same keys back, so
 * both key lists must change together.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V10Preview1.Data.Device
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    sealed class CafeSession : Entity, ICafeSession, ISerializable
    {
        public CafeSession(Guid id) : base(id){}

        public int Number { get; set; }
        public DateTime OpenTime { get; set; }
        public ICashRegisterInfo CashRegister { get; set; }
        public IUser ResponsibleManager { get; set; }

        #region Serialization

        /// <summary>
        /// The formatter calls this on deserialization; "Id" is read inside the base call because
        /// the base constructor runs before this body, and a missing key makes GetValue throw
        /// SerializationException.
        /// </summary>
        private CafeSession(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Number = (int)info.GetValue("Number", typeof(int));
            OpenTime = (DateTime)info.GetValue("OpenTime", typeof(DateTime));
            CashRegister = (ICashRegisterInfo)info.GetValue("CashRegister", typeof(ICashRegisterInfo));
            ResponsibleManager = (IUser)info.GetValue("ResponsibleManager", typeof(IUser));
        }
        
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if(info == null) throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Number", Number);
            info.AddValue("OpenTime", OpenTime);
            // Interface-typed properties are stored as references, so the objects behind them are
            // serialized in the same graph and must themselves be serializable.
            info.AddValue("CashRegister", CashRegister);
            info.AddValue("ResponsibleManager", ResponsibleManager);
        }

        #endregion

        Guid IEntity.Id { get { return Id; } }
        
    }
}
