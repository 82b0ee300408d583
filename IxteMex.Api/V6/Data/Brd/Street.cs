/*
 * Serializes a street entity with its name, active flag, owning city, external identifier and
 * revision number. The Id is restored through the Entity base before the other fields.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Brd;
using IxteMexApiV6::IxteMex.Api.V6;
#region Using directives

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Editors.Stubs;

#endregion

namespace IxteMex.Api.V6.Data.Brd
{
    [Serializable]
    internal sealed class Street : Entity, IStreet, ISerializable, IStreetStub
    {
		/// <summary>
		/// Only the Id is fixed at construction; the other properties keep their defaults (null,
		/// false, 0) until set.
		/// </summary>
		public Street(Guid id)
			: base(id)
        {
        }

        public string Name { get; set; }

        public bool IsActive { get; set; }

        public ICity City { get; set; }

        public string ExternalId { get; set; }

        public int Revision { get; set; }

        private Street(SerializationInfo info, StreamingContext context)
            : base(((Guid)(info.GetValue("Id", typeof(Guid)))))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            IsActive = (bool)info.GetValue("IsActive", typeof(bool));
            // City is stored as a nested object, so it must itself be serializable for the street
            // to serialize and deserialize.
            City = (ICity)info.GetValue("City", typeof(ICity));
            ExternalId = (string)info.GetValue("ExternalId", typeof(string));
            Revision = (int)info.GetValue("Revision", typeof(int));
        }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("IsActive", IsActive);
			info.AddValue("City", City);
			info.AddValue("ExternalId", ExternalId);
			info.AddValue("Revision", Revision);
		}
    }
}
