/*
 * Records how an order item was deleted: an ID string, a comment and a nested removal type. The
 * removal type is written and read back as one object under its own key.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V8.Data.Orders
{
	[Serializable]
	internal sealed class DeletionMethod : IDeletionMethod
	{
		public DeletionMethod() {}

		public string Id { get; set; }

		public IRemovalType RemovalType { get; set; }

		public string Comment { get; set; }

		#region ISerializable Members

		private DeletionMethod(SerializationInfo info, StreamingContext context)
		{
			Id = (string) info.GetValue("Id", typeof(string));
			// The cast needs the stored object to implement IRemovalType, and RemovalType in this
			// namespace does.
			RemovalType = (IRemovalType) info.GetValue("RemovalType", typeof(IRemovalType));
			Comment = (string) info.GetValue("Comment", typeof(string));
		}

		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			// These three keys must match the ones the private constructor reads.
			info.AddValue("Id", Id);
			info.AddValue("RemovalType", RemovalType);
			info.AddValue("Comment", Comment);
		}

		#endregion
	}
}
