/*
 * Holds a free-text cooking comment and a deleted flag, which serialize by key through the private
 * constructor and GetObjectData. Unlike the entity classes, it has no Id and a parameterless
 * constructor, so instances carry no identity of their own and are referenced from the item
 * classes through their Comment property.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V9.Data.Kitchen
{
	[Serializable]
	internal sealed class KitchenOrderCookingItemComment : IKitchenOrderCookingItemComment, ISerializable
	{
		public KitchenOrderCookingItemComment() { }

		public string Comment { get; set; }

		public bool Deleted { get; set; }

		private KitchenOrderCookingItemComment(SerializationInfo info, StreamingContext context)
		{
			Comment = (string) info.GetValue("Comment", typeof(string));
			Deleted = (bool) info.GetValue("Deleted", typeof(bool));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			info.AddValue("Comment", Comment);
			info.AddValue("Deleted", Deleted);
		}
	}
}
