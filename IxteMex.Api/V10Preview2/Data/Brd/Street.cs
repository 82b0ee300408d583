/*
 * Represents a street entity that belongs to a city and carries an external string id and a
 * revision number. GetObjectData writes Id, Name, IsActive, City, ExternalId and Revision. The
 * private constructor passes Id to the base, then restores the rest by the same keys.
 */
extern alias IxteMexApiV10;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace IxteMex.Api.V10Preview2.Data.Brd
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	sealed class Street : IxteMex.Api.Data.Entity, IStreet, ISerializable, IEntity, IVersionedEntity, IStreetStub
	{
		public Street(Guid id) : base(id)
		{
		}

		public string Name { get; set; }

		public bool IsActive { get; set; }

		public ICity City { get; set; }

		/// <summary>
		/// ExternalId here is a string, whereas Reserve's ExternalId is a Guid, so the two are not
		/// interchangeable.
		/// </summary>
		public String ExternalId { get; set; }

		public int Revision { get; set; }

		private Street(SerializationInfo info, StreamingContext context) :
		    base((Guid) info.GetValue("Id", typeof (Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			IsActive = (bool)info.GetValue("IsActive", typeof(bool));
			// The City is a nested object in the same stream. When it is a City, it is rebuilt
			// through its own serialization constructor.
			City = (ICity)info.GetValue("City", typeof(ICity));
			ExternalId = (string)info.GetValue("ExternalId", typeof(string));
			Revision = (int)info.GetValue("Revision", typeof(int));
		}

		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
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
