/*
 * Holds one postal address as plain settable properties (region, street, house details, postal
 * index, cartography id, extra note) and serializes itself by hand through ISerializable.
 * GetObjectData writes eleven named entries and the private constructor reads the same eleven
 * names back. A property added to one side must therefore be added to the other with the same key
 * and type. Region and Street are stored as object references, so the formatter serializes those
 * objects along with the address.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;
using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.V5.Data.Brd
{
	/// <summary>
	/// Адрес
	/// </summary>
	[Serializable]
	internal sealed class Address : IAddress, ISerializable
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public Address()
		{
		}

		/// <summary>
		/// Регион
		/// </summary>
		public IRegion Region
		{
			get;
			set;
		}

		/// <summary>
		/// Улица
		/// </summary>
		public IStreet Street
		{
			get;
			set;
		}

		/// <summary>
		/// Дом
		/// </summary>
		public string House
		{
			get;
			set;
		}

		/// <summary>
		/// Корпус
		/// </summary>
		public string Building
		{
			get;
			set;
		}

		/// <summary>
		/// Квартира
		/// </summary>
		public string Flat
		{
			get;
			set;
		}

		/// <summary>
		/// Подъезд
		/// </summary>
		public string Entrance
		{
			get;
			set;
		}

		/// <summary>
		/// Этаж
		/// </summary>
		public string Floor
		{
			get;
			set;
		}

		/// <summary>
		/// Домофон
		/// </summary>
		public string Doorphone
		{
			get;
			set;
		}

		/// <summary>
		/// Почтовый индекс
		/// </summary>
		public string Index
		{
			get;
			set;
		}

		/// <summary>
		/// Идентификатор адреса в картографии
		/// </summary>
		public string ExternalCartographyId
		{
			get;
			set;
		}

		/// <summary>
		/// Дополнительная информация об адресе
		/// </summary>
		public string AdditionalInfo
		{
			get;
			set;
		}

		// десериализационный конструктор
		private Address(SerializationInfo info, StreamingContext context)
		{
			// The formatter calls this instead of the public constructor. GetValue throws
			// SerializationException when a key is absent, so a stream lacking any of these names
			// cannot be read. Null strings round-trip as null.
			Region = (IRegion)info.GetValue("Region", typeof(IRegion));
			Street = (IStreet)info.GetValue("Street", typeof(IStreet));
			House = (string)info.GetValue("House", typeof(string));
			Building = (string)info.GetValue("Building", typeof(string));
			Flat = (string)info.GetValue("Flat", typeof(string));
			Entrance = (string)info.GetValue("Entrance", typeof(string));
			Floor = (string)info.GetValue("Floor", typeof(string));
			Doorphone = (string)info.GetValue("Doorphone", typeof(string));
			Index = (string)info.GetValue("Index", typeof(string));
			ExternalCartographyId = (string)info.GetValue("ExternalCartographyId", typeof(string));
			AdditionalInfo = (string)info.GetValue("AdditionalInfo", typeof(string));
		}

		/// <summary>
		/// LinkDemand requires the immediate caller to hold the SerializationFormatter permission
		/// under code access security.
		/// </summary>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// A null info is rejected before any AddValue call, so nothing is partly written.
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("Region", Region);
			info.AddValue("Street", Street);
			info.AddValue("House", House);
			info.AddValue("Building", Building);
			info.AddValue("Flat", Flat);
			info.AddValue("Entrance", Entrance);
			info.AddValue("Floor", Floor);
			info.AddValue("Doorphone", Doorphone);
			info.AddValue("Index", Index);
			info.AddValue("ExternalCartographyId", ExternalCartographyId);
			info.AddValue("AdditionalInfo", AdditionalInfo);
		}
	}
}
