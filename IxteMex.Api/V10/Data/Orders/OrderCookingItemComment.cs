namespace IxteMex.Api.V10.Data.Orders
{
	using System;
	using System.Runtime.Serialization;
	using System.Security;
	using System.Security.Permissions;

	using IxteMex.Api.Data.Orders;

	[Serializable]
	internal sealed class OrderCookingItemComment: IOrderCookingItemComment, ISerializable
	{
		public OrderCookingItemComment()
		{
		}

		#region IOrderCookingItemComment Members

		public String Comment { get; set; }

		public Boolean Deleted { get; set; }

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Deserialization constructor; "Deleted" must be present in the stream or GetValue throws.
		/// </summary>
		private OrderCookingItemComment(SerializationInfo info, StreamingContext context)
		{
			this.Comment = (String)info.GetValue("Comment", typeof(String));
			this.Deleted = (Boolean)info.GetValue("Deleted", typeof(Boolean));
		}

		/// <summary>
		/// Every key written here has to be read back under the same name in the constructor above.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Comment", this.Comment);
			info.AddValue("Deleted", this.Deleted);
		}

		#endregion
	}
}
