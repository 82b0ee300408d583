/*
 * Represents a city entity with a name and an active flag, serialized by hand. GetObjectData
 * writes Id, Name and IsActive under fixed keys, and the private constructor reads the same keys
 * back.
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
	sealed class City : IxteMex.Api.Data.Entity, ICity, ISerializable, IEntity
	{
		public City(Guid id) : base(id)
		{
		}

		public string Name { get; set; }

		public bool IsActive { get; set; }

		/// <summary>
		/// Id is read inside the base call because the base constructor runs before this body.
		/// IsActive is unboxed to bool, so a missing or null entry makes deserialization throw.
		/// </summary>
		private City(SerializationInfo info, StreamingContext context) :
		    base((Guid) info.GetValue("Id", typeof (Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			IsActive = (bool)info.GetValue("IsActive", typeof(bool));
		}

		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
            if (info == null)
                throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("IsActive", IsActive);
		}

    }
}
