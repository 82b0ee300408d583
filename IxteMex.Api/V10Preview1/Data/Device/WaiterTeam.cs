/*
 * Represents a named team entity with an Id and serializes both through ISerializable:
 * GetObjectData writes "Id" and "Name" and the private constructor reads them back.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;

namespace IxteMex.Api.V10Preview1.Data.Device
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    sealed class WaiterTeam : Entity, IWaiterTeam, ISerializable
    {
        public WaiterTeam(Guid id) : base(id){}

        public string Name { get; set; }

        #region Serialization

        /// <summary>
        /// The Id goes to the base constructor first; an absent "Name" key throws
        /// SerializationException rather than leaving the name null.
        /// </summary>
        private WaiterTeam(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
        }
        
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if(info == null) throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }

        #endregion

        /// <summary>
        /// Forwards IEntity.Id to the inherited Id.
        /// </summary>
        Guid IEntity.Id { get { return Id; } }
    }
}
