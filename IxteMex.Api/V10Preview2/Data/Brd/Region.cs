/*
 * Represents a named region entity. Its ISerializable support writes and reads only Id and Name,
 * the same shape as DeliveryCancelCause.
 */
extern alias IxteMexApiV10;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace IxteMex.Api.V10Preview2.Data.Brd
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	sealed class Region : IxteMex.Api.Data.Entity, IRegion, ISerializable, IEntity
	{
		public Region(Guid id) : base(id)
		{
		}

		public string Name { get; set; }

		private Region(SerializationInfo info, StreamingContext context) :
		    base((Guid) info.GetValue("Id", typeof (Guid)))
		{
			// A Name written as null reads back as null; only a missing key throws.
			Name = (string)info.GetValue("Name", typeof(string));
		}

		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
            if (info == null)
                throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}

    }
}
