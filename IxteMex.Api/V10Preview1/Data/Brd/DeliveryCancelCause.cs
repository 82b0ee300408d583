/*
 * Represents a named delivery cancellation cause as an Entity whose Guid id is fixed at
 * construction. Serialization stores only Id and Name.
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
	internal sealed class DeliveryCancelCause: Entity, IDeliveryCancelCause
	{
		#region Constructors

		public DeliveryCancelCause(Guid id):
			base(id)
		{
		}

		#endregion

		public String Name { get; set; }

		#region ISerializable

		/// <summary>
		/// Id is read inside the base-constructor call because Entity takes it only through its
		/// constructor. Name is assigned afterwards in the body.
		/// </summary>
		private DeliveryCancelCause(SerializationInfo info, StreamingContext context):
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
