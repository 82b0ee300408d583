/*
 * Represents a named region with a Guid identity and round-trips it through runtime serialization
 * under the keys "Id" and "Name". The Id goes to the base constructor, so it is set before the
 * body assigns Name.
 */
using System;

namespace IxteMex.Api.V10.Data.Brd
{
	[Serializable]
    sealed class Region : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Brd.IRegion
    {
        public Region(Guid id) : base(id) { }
        
        public string Name { get; set; }

        #region Implementation of ISerializable
        private Region(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            :base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // A missing "Name" key throws; a stored null gives a null Name.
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
        /// Explicit member that forwards IEntity.Id to the base entity's Id.
        /// </summary>
        Guid IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }
        #endregion
    }
}
