/*
 * Represents a street entity with a name, active flag, owning city, external id and revision,
 * usable through both the read interface and an editor stub interface. GetObjectData writes six
 * name-keyed values, including Id, and the private constructor restores them, passing Id to the
 * base constructor first. The City reference is written as a whole object, so a street carries its
 * city with it.
 */
using System;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10.Data.Brd
{
	[Serializable]
    sealed class Street : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Brd.IStreet, IStreetStub
    {
        public Street(Guid id) : base(id) { }
        
        public string Name { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// Serialized as a nested object; a null City round-trips as null.
        /// </summary>
        public IxteMex.Api.Data.Brd.ICity City { get; set; }

        /// <summary>
        /// A string here, unlike Reserve's Guid ExternalId, so any text value is kept as is.
        /// </summary>
        public string ExternalId { get; set; }

        public int Revision { get; set; }

        #region Implementation of ISerializable
        /// <summary>
        /// The key strings here must match the ones in GetObjectData exactly; GetValue throws on
        /// any absent key.
        /// </summary>
        private Street(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            :base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            IsActive = (bool)info.GetValue("IsActive", typeof(bool));
            City = (IxteMex.Api.Data.Brd.ICity)info.GetValue("City", typeof(IxteMex.Api.Data.Brd.ICity));
            ExternalId = (string)info.GetValue("ExternalId", typeof(string));
            Revision = (int)info.GetValue("Revision", typeof(int));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Throws ArgumentNullException before any value is added.
            if (info == null) throw new System.ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("IsActive", IsActive);
            info.AddValue("City", City);
            info.AddValue("ExternalId", ExternalId);
            info.AddValue("Revision", Revision);
        }
        #endregion

        #region Implementation of IEntity
        Guid IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }
        #endregion
    }
}
