/*
 * Describes a city entity with a Guid identity, a name and an active flag, and serializes it as
 * three name-keyed values. The Guid goes out under "Id" and, on read, is handed to the base
 * constructor before Name and IsActive are restored.
 */
using System;

namespace IxteMex.Api.V10.Data.Brd
{
	[Serializable]
    sealed class City : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Brd.ICity
    {
        public City(Guid id) : base(id) { }

        public string Name { get; set; }

        public bool IsActive { get; set; }

        #region Implementation of ISerializable
        /// <summary>
        /// Id is read inside the base call because the base constructor takes it as its argument. A
        /// stream without "IsActive" throws here instead of defaulting to false.
        /// </summary>
        private City(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            :base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            IsActive = (bool)info.GetValue("IsActive", typeof(bool));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null) throw new System.ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("IsActive", IsActive);
        }
        #endregion

        #region Implementation of IEntity
        /// <summary>
        /// Explicit member that forwards IEntity.Id to the Id held by the base entity.
        /// </summary>
        Guid IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }
        #endregion
    }
}
