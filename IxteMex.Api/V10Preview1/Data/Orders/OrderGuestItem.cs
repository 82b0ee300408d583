/*
 * Represents a guest of an order as an Entity with a name and an integer rank. The paired
 * serialization methods write and read the Id, Name and Rank under matching keys. On reading, the
 * Id is passed to the Entity base constructor.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using System;
	using System.Runtime.Serialization;
	using System.Security;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
	using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;

	[Serializable]
	internal sealed class OrderGuestItem: Entity, IOrderGuestItem, ISerializable, IOrderGuestItemStub
	{
		public OrderGuestItem(Guid id) :
			base(id)
		{
		}

		#region IOrderGuestItem Members

		public String Name { get; set; }

		public Int32 Rank { get; set; }

		#endregion

		#region ISerializable Members

		/// <summary>
		/// The Id must be read inside the base call because Entity receives it only through its
		/// constructor; the body then fills Name and Rank.
		/// </summary>
		private OrderGuestItem(SerializationInfo info, StreamingContext context) :
			base((Guid)info.GetValue(@"Id", typeof(Guid)))
		{
			this.Name = (String)info.GetValue("Name", typeof(String));
			this.Rank = (Int32)info.GetValue("Rank", typeof(Int32));
		}

		/// <summary>
		/// Because this class lists ISerializable, this public method is the one formatters call.
		/// It writes "Id" explicitly so the constructor above can rebuild the Entity base.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public new void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", this.Id);
			info.AddValue("Name", this.Name);
			info.AddValue("Rank", this.Rank);
		}

		#endregion
	}
}
