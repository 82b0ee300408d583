extern alias IxteMexApiV6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV6::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V6.Data.Orders
{
	/// <summary>
	/// Carries the kitchen comment for an order item together with a flag marking whether it has
	/// been deleted.
	/// </summary>
	[Serializable]
	internal sealed class OrderCookingItemComment : IOrderCookingItemComment, ISerializable
	{
		public OrderCookingItemComment()
		{
		}

		public String Comment { get; set; }

		public Boolean Deleted { get; set; }

		/// <summary>
		/// Both keys must be present in the stream; GetValue throws when a key is missing.
		/// </summary>
		private OrderCookingItemComment(SerializationInfo info, StreamingContext context)
		{
			Comment = (String) info.GetValue("Comment", typeof(String));
			Deleted = (Boolean) info.GetValue("Deleted", typeof(Boolean));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}
			info.AddValue("Comment", Comment);
			info.AddValue("Deleted", Deleted);
		}
	}
}
