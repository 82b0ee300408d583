/*
 * Represents a named city with an active flag, identified by the Guid that the Entity base
 * receives in its constructor. Serialization writes Id, Name and IsActive, and the private
 * constructor reads Id first so it can be handed to the base constructor before the other two are
 * set.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Brd
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;

	[Serializable]
	internal sealed class City: Entity, ICity
	{
		#region Constructors

		public City(Guid id):
			base(id)
		{
		}

		#endregion

		public String Name { get; set; }

		public Boolean IsActive { get; set; }

		#region ISerializable

		/// <summary>
		/// IsActive is unboxed straight to Boolean, so the stream must hold a non-null value under
		/// that key; Name may come back null.
		/// </summary>
		private City(SerializationInfo info, StreamingContext context):
			base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (String)info.GetValue("Name", typeof(String));
			IsActive = (Boolean)info.GetValue("IsActive", typeof(Boolean));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(info == null) { throw new ArgumentNullException("info"); }
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("IsActive", IsActive);
		}

		#endregion
	}
}
