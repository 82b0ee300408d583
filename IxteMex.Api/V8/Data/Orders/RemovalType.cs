/*
 * Describes a reason for removing an order item: a name, a write-off type, and whether a comment
 * must be given. The class declares ISerializable, so a formatter uses GetObjectData and the
 * private constructor, which share the key names.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMex.Api.Exceptions;
using IxteMexApiV8::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V8.Data.Orders
{
	[Serializable]
	internal sealed class RemovalType : Entity, IRemovalType, ISerializable
	{
		public RemovalType(Guid id) : base(id){}

		public string Name { get; set; }

		public WriteoffType WriteoffType { get; set; }

		public bool CommentRequired { get; set; }

		#region ISerializable Members

		private RemovalType(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			// The write-off type is saved as its enum value, so the cast gets back the same
			// member.
			WriteoffType = (WriteoffType)info.GetValue("WriteoffType", typeof(WriteoffType));
			CommentRequired = (bool)info.GetValue("CommentRequired", typeof(bool));
		}

		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			// Id is saved here because the constructor needs it for the Entity base call.
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("WriteoffType", WriteoffType);
			info.AddValue("CommentRequired", CommentRequired);
		}

		#endregion
	}
}
