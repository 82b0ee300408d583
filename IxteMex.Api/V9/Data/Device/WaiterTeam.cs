/*
 * Represents a named waiter team as a serializable entity. GetObjectData writes its Id and name,
 * and the private constructor reads both back, handing the Id to the Entity base.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMex.Api.Data;

namespace IxteMex.Api.V9.Data.Device
{
    [Serializable]
    internal sealed class WaiterTeam : Entity, IxteMexApiV9::IxteMex.Api.Data.Device.IWaiterTeam, ISerializable, IEntity
    {
        /// <inheritdoc />
        public WaiterTeam(Guid id) : base(id)
        {
        }

        #region IWaiterTeam members

        /// <inheritdoc />
        public string Name { get; set; }

        #endregion

        #region ISerializable members

        /// <summary>
        /// Both keys must be present or GetValue throws. A null name round-trips as null.
        /// </summary>
        private WaiterTeam(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }

        /// <summary>
        /// The explicit IEntity.Id returns the base Id, so callers going through the interface see
        /// the same value.
        /// </summary>
        Guid IEntity.Id => Id;

        #endregion

    }
}
