extern alias IxteMexApiV5;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;

namespace IxteMex.Api.V5.Data.Orders
{
	/// <summary>
	/// V5's projection of an order cooking item's comment, as V7's OrderCookingItemComment (written for V5's Projector, which builds it).
	/// </summary>
	[Serializable]
	internal sealed class OrderCookingItemComment : IOrderCookingItemComment, ISerializable
	{
		public OrderCookingItemComment()
		{
		}

		public string Comment { get; set; }

		public bool Deleted { get; set; }

		private OrderCookingItemComment(SerializationInfo info, StreamingContext context)
		{
			Comment = (string)info.GetValue("Comment", typeof(string));
			Deleted = (bool)info.GetValue("Deleted", typeof(bool));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Comment", Comment);
			info.AddValue("Deleted", Deleted);
		}
	}
}
