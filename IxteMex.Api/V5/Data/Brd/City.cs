/*
 * Represents a named city with an active flag and round-trips it through ISerializable. The Guid
 * id is written under "Id" and read back first so it can be passed to the Entity base constructor.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Brd
{
	/// <summary>
	/// Город
	/// </summary>
	[Serializable]
	internal sealed class City : Entity, ICity, ISerializable, IEntity
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public City (Guid id) : base (id)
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
		/// Активен ли город
		/// </summary>
		public bool IsActive
		{
			get;
			set;
		}

		// десериализационный конструктор
		private City (SerializationInfo info, StreamingContext context) : base ((Guid)info.GetValue ("Id", typeof (Guid)))
		{
			// IsActive is unboxed from the stored value, so a stream lacking "IsActive" fails here
			// with SerializationException rather than defaulting to false.
			Name = (string)info.GetValue ("Name", typeof (string));
			IsActive = (bool)info.GetValue ("IsActive", typeof (bool));
		}

		[System.Security.Permissions.SecurityPermission (System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException ("info");
			// Id comes from Entity and must stay under the key that the private constructor reads
			// in its base call.
			info.AddValue ("Id", Id);
			info.AddValue ("Name", Name);
			info.AddValue ("IsActive", IsActive);
		}

	}
}
