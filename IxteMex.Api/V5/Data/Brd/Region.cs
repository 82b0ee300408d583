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
	/// V5's projection of the server's region, as V7's Region (written for V5's Projector, which builds it).
	/// </summary>
	[Serializable]
	internal sealed class Region : Entity, IRegion, ISerializable, IEntity
	{
		public Region(Guid id) : base(id)
		{
		}

		public string Name { get; set; }

		private Region(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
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
