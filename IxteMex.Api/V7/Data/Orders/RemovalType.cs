/*
 * Describes a removal type as an Entity with a name, a write-off type and a flag telling whether a
 * comment is required. It is serialized under Id, Name, WriteoffType and CommentRequired and
 * rebuilt by the private constructor, with Id passed to the base.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV7::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V7.Data.Orders
{
	[Serializable]
	internal sealed class RemovalType : Api.Data.Entity, IRemovalType, ISerializable
	{
		public RemovalType(Guid id) : base(id)
		{
		}

		public String Name { get; set; }
	
		/// <summary>
		/// Property and type share the name WriteoffType; in the constructor's cast and typeof, C#
		/// resolves that name to the type.
		/// </summary>
		public WriteoffType WriteoffType { get; set; }

		public Boolean CommentRequired { get; set; }

		private RemovalType(SerializationInfo info, StreamingContext context)
			: base((Guid) info.GetValue("Id", typeof(Guid)))
		{
			Name = (String) info.GetValue("Name", typeof(String));
			WriteoffType = (WriteoffType) info.GetValue("WriteoffType", typeof(WriteoffType));
			CommentRequired = (Boolean) info.GetValue("CommentRequired", typeof(Boolean));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("WriteoffType", WriteoffType);
			info.AddValue("CommentRequired", CommentRequired);
		}
	}
}
