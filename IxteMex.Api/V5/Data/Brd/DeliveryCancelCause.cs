extern alias IxteMexApiV5;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;

namespace IxteMex.Api.V5.Data.Brd
{
	/// <summary>
	/// V5's projection of the server's delivery cancel cause, as V7's DeliveryCancelCause (written for V5's Projector, which builds it).
	/// </summary>
	[Serializable]
	internal sealed class DeliveryCancelCause : Entity, IDeliveryCancelCause, ISerializable, IEntity
	{
		public DeliveryCancelCause(Guid id) : base(id)
		{
		}

		public string Name { get; set; }

		private DeliveryCancelCause(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}
	}
}
