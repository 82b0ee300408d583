/*
 * Holds a kitchen item's comment text and a deleted flag, and serializes both under two keys.
 * Unlike the entity classes it has no Id and no base constructor call.
 */
extern alias IxteMexApiV8;
namespace IxteMex.Api.V8.Data.Kitchen
{
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMexApiV8::IxteMex.Api.Data.Kitchen;

	[Serializable]
	internal sealed class KitchenOrderCookingItemComment : IKitchenOrderCookingItemComment, ISerializable
	{
		public KitchenOrderCookingItemComment()
		{
		}
		
		#region IKitchenOrderCookingItemComment

		/// <summary>
		/// May be null. A null string is written and read back as null.
		/// </summary>
		public string Comment { get; set; }

		public bool Deleted { get; set; }

		#endregion

		#region ISerializable

		/// <summary>
		/// The body starts from a fresh object with no base state. Both keys must be in the stream
		/// or GetValue throws.
		/// </summary>
		private KitchenOrderCookingItemComment(SerializationInfo info, StreamingContext context)
			
		{
			this.Comment = (string)info.GetValue("Comment", typeof(string));
			this.Deleted = (bool)info.GetValue("Deleted", typeof(bool));
		}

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
