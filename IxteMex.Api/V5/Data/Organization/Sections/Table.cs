extern alias IxteMexApiV5;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections;

namespace IxteMex.Api.V5.Data.Organization.Sections
{
	/// <summary>
	/// V5's projection of the server's table, as V7's Table (written for V5's Projector, which builds it).
	/// </summary>
	[Serializable]
	internal sealed class Table : Entity, ITable, ISerializable, IEntity
	{
		public Table(Guid id) : base(id)
		{
		}

		public int Number { get; set; }

		private Table(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Number = (int)info.GetValue("Number", typeof(int));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Number", Number);
		}
	}
}
