/*
 * Represents a named region as an Entity whose Guid id is given at construction and cannot be
 * reassigned through this class. Serialization writes Id and Name.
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
	internal sealed class Region: Entity, IRegion
	{
		#region Constructors

		public Region(Guid id):
			base(id)
		{
		}

		#endregion

		public String Name { get; set; }

		#region ISerializable

		/// <summary>
		/// Id is read first because it feeds the base constructor, which is the only place where
		/// Entity accepts it. Name is set in the body afterwards.
		/// </summary>
		private Region(SerializationInfo info, StreamingContext context):
			base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (String)info.GetValue("Name", typeof(String));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(info == null) { throw new ArgumentNullException("info"); }
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}

		#endregion
	}
}
