/*
 * Holds a session's number, opening time, cash register and responsible manager as a serializable
 * entity whose identity comes from the Entity base. GetObjectData writes the Id and each property
 * under a fixed key. The private constructor reads the same keys back, so the two key lists must
 * stay in step.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMex.Api.Data;

namespace IxteMex.Api.V9.Data.Device
{
    [Serializable]
    internal sealed class CafeSession : Entity, ICafeSession, ISerializable, IEntity
    {
        /// <inheritdoc />
        public CafeSession(Guid id) : base(id)
        {
        }

        #region ICafeSession members

        /// <inheritdoc />
        public int Number { get; set; }

        /// <inheritdoc />
        public DateTime OpenTime { get; set; }

        /// <inheritdoc />
        public ICashRegisterInfo CashRegister { get; set; }

        /// <inheritdoc />
        public IxteMexApiV9::IxteMex.Api.Data.Security.IUser ResponsibleManager { get; set; }

        #endregion

        #region ISerializable members

        /// <summary>
        /// Deserialization entry used by the formatter. The Id is read in the base call, before the
        /// body runs, so Entity holds it before any property is set. A key absent from the stream
        /// makes GetValue throw.
        /// </summary>
        private CafeSession(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Number = (int)info.GetValue("Number", typeof(int));
            OpenTime = (DateTime)info.GetValue("OpenTime", typeof(DateTime));
            // The register and manager come back as the objects that were stored under these keys,
            // and a stored null reads back as null.
            CashRegister = (ICashRegisterInfo)info.GetValue("CashRegister", typeof(ICashRegisterInfo));
            ResponsibleManager = (IxteMexApiV9::IxteMex.Api.Data.Security.IUser)info.GetValue("ResponsibleManager", typeof(IxteMexApiV9::IxteMex.Api.Data.Security.IUser));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            info.AddValue("Id", Id);
            info.AddValue("Number", Number);
            info.AddValue("OpenTime", OpenTime);
            info.AddValue("CashRegister", CashRegister);
            info.AddValue("ResponsibleManager", ResponsibleManager);
        }

        Guid IEntity.Id => Id;

        #endregion

    }
}
