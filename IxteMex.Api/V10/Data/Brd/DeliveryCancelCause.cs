/*
 * Represents a named cancellation cause with a Guid identity, serialized through just two keys,
 * "Id" and "Name". GetObjectData and the private constructor must spell these keys identically,
 * since a mismatch makes GetValue throw on read.
 */
using System;

namespace IxteMex.Api.V10.Data.Brd
{
	[Serializable]
    sealed class DeliveryCancelCause : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Brd.IDeliveryCancelCause
    {
        public DeliveryCancelCause(Guid id) : base(id) { }
        
        public string Name { get; set; }

        #region Implementation of ISerializable
        /// <summary>
        /// A null Name written by GetObjectData comes back as null, because casting a null object
        /// to string is allowed.
        /// </summary>
        private DeliveryCancelCause(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            :base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null) throw new System.ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }
        #endregion

        #region Implementation of IEntity
        /// <summary>
        /// Forwards the interface's Id to the base entity's Id.
        /// </summary>
        Guid IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }
        #endregion
    }
}
