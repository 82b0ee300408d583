/*
 * Represents a street with its name, active flag, owning city and a revision number, serialized by
 * hand through ISerializable. The id is read first from "Id" for the Entity base constructor. City
 * is written as a reference, so serializing a street also serializes its city.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Brd
{
	/// <summary>
	/// Улица
	/// </summary>
	[Serializable]
	internal sealed class Street : Entity, IStreet, ISerializable, IEntity, IStreetStub
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public Street (Guid id) : base (id)
		{
		}

		/// <summary>
		/// Название
		/// </summary>
		public string Name
		{
			get;
			set;
		}

		/// <summary>
		/// Активна ли улица
		/// </summary>
		public bool IsActive
		{
			get;
			set;
		}

		/// <summary>
		/// Город
		/// </summary>
		public ICity City
		{
			get;
			set;
		}

		/// <summary>
		/// Номер перезагрузки сущности 
		/// </summary>
		public int Revision
		{
			get;
			set;
		}

		// десериализационный конструктор
		private Street (SerializationInfo info, StreamingContext context) : base ((Guid)info.GetValue ("Id", typeof (Guid)))
		{
			Name = (string)info.GetValue ("Name", typeof (string));
			IsActive = (bool)info.GetValue ("IsActive", typeof (bool));
			// City is restored through the ICity interface. A street written with no city reads
			// back with City null.
			City = (ICity)info.GetValue ("City", typeof (ICity));
			// Revision is unboxed to int, so the key must exist. This class stores the number but
			// never changes it.
			Revision = (int)info.GetValue ("Revision", typeof (int));
		}

		[System.Security.Permissions.SecurityPermission (System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException ("info");
			info.AddValue ("Id", Id);
			info.AddValue ("Name", Name);
			info.AddValue ("IsActive", IsActive);
			info.AddValue ("City", City);
			info.AddValue ("Revision", Revision);
		}

	}
}
