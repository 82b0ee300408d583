/*
 * Records how an order item was removed, as an id string, a removal type and a free-text comment,
 * serialized under "Id", "RemovalType" and "Comment". The private constructor reads them back by
 * those names, and the object behind IRemovalType must itself be serializable or writing fails.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV7::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V7.Data.Orders
{
	[Serializable]
	internal sealed class DeletionMethod : IDeletionMethod, ISerializable
	{
		public DeletionMethod()
		{
		}

		public String Id { get; set; }

		public IRemovalType RemovalType { get; set; }

		public String Comment { get; set; }

		private DeletionMethod(SerializationInfo info, StreamingContext context)
		{
			Id = (String) info.GetValue("Id", typeof(String));
			RemovalType = (IRemovalType) info.GetValue("RemovalType", typeof(IRemovalType));
			Comment = (String) info.GetValue("Comment", typeof(String));
		}

		/// <summary>
		/// The link demand requires the immediate caller to hold the serialization-formatter
		/// permission; runtimes without code access security do not enforce it.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}
			info.AddValue("Id", Id);
			info.AddValue("RemovalType", RemovalType);
			info.AddValue("Comment", Comment);
		}
	}
}
