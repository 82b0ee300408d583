/*
 * Represents a street as an Entity with a name, an active flag, the city it belongs to, an
 * external id and a revision, and also exposes itself as IStreetStub. Serialization writes Id and
 * those five properties. The private constructor reads Id into the base constructor before
 * assigning the rest.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Brd
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
	using IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;

	[Serializable]
	internal sealed class Street: Entity, IStreet, IStreetStub
	{
		#region Constructors

		public Street(Guid id):
			base(id)
		{
		}

		#endregion

		public String Name { get; set; }

		public Boolean IsActive { get; set; }

		/// <summary>
		/// City is written as a nested object, so serializing a street also serializes its city
		/// within the same graph.
		/// </summary>
		public ICity City { get; set; }

		/// <summary>
		/// ExternalId is a String here, while Reserve keeps its ExternalId as a Guid.
		/// </summary>
		public String ExternalId { get; set; }

		public Int32 Revision { get; set; }

		#region ISerializable

		/// <summary>
		/// IsActive and Revision are unboxed to value types and need their keys present with
		/// values; Name, City and ExternalId may be null.
		/// </summary>
		private Street(SerializationInfo info, StreamingContext context):
			base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (String)info.GetValue("Name", typeof(String));
			IsActive = (Boolean)info.GetValue("IsActive", typeof(Boolean));
			City = (ICity)info.GetValue("City", typeof(ICity));
			ExternalId = (String)info.GetValue("ExternalId", typeof(String));
			Revision = (Int32)info.GetValue("Revision", typeof(Int32));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(info == null) { throw new ArgumentNullException("info"); }
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("IsActive", IsActive);
			info.AddValue("City", City);
			info.AddValue("ExternalId", ExternalId);
			info.AddValue("Revision", Revision);
		}

		#endregion
	}
}
