/*
 * Holds a guest entry in an order as an Entity with a name and an integer rank. Serialization
 * stores the inherited Id along with both fields, and the private constructor restores that Id
 * through the base constructor.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V8.Data.Orders
{
	[Serializable]
	internal sealed class OrderGuestItem : Entity, IOrderGuestItem, IOrderGuestItemStub
	{
		public OrderGuestItem(Guid id) : base(id) { }

		public string Name { get; set; }

		public int Rank { get; set; }

		#region ISerializable Members

		/// <summary>
		/// Rank is unboxed to int, so the stored value must really be an int; a long of 2 would
		/// fail the cast.
		/// </summary>
		private OrderGuestItem(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			Rank = (int)info.GetValue("Rank", typeof(int));
		}

		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("Rank", Rank);
		}

		#endregion
	}
}
