/*
 * Describes how an order item was removed: an Id, a removal type and a free-text comment. Its
 * GetObjectData and private constructor write and read these three values under matching string
 * keys for the runtime's serialization formatters.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using System;
	using System.Runtime.Serialization;
	using System.Security;
	using System.Security.Permissions;

	using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;

	[Serializable]
	internal sealed class DeletionMethod: IDeletionMethod, ISerializable
	{
		public DeletionMethod()
		{
		}

		#region IDeletionMethod Members

		public String Id { get; set; }

		public IRemovalType RemovalType { get; set; }

		public String Comment { get; set; }

		#endregion

		#region ISerializable Members

		private DeletionMethod(SerializationInfo info, StreamingContext context)
		{
			this.Id = (String)info.GetValue("Id", typeof(String));
			// RemovalType is stored as an object and keeps its concrete runtime type. The
			// interface type passed to GetValue only has to be assignable from it, and that
			// concrete type must itself be serializable.
			this.RemovalType = (IRemovalType)info.GetValue("RemovalType", typeof(IRemovalType));
			this.Comment = (String)info.GetValue("Comment", typeof(String));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", this.Id);
			info.AddValue("RemovalType", this.RemovalType);
			info.AddValue("Comment", this.Comment);
		}

		#endregion
	}
}
