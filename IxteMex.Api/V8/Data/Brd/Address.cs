extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V8.Data.Brd
{
	/// <summary>
	/// Адрес доставки.
	/// </summary>
	[Serializable]
	internal sealed class Address : IAddress, ISerializable
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		public Address()
		{
		}

		#region IAddress members 

		/// <summary>
		/// Возвращает или задает строку 1 адреса.
		/// </summary>
		public String Line1 { get; set; }

		/// <summary>
		/// Возвращает или задает строку 2 адреса.
		/// </summary>
		public String Line2 { get; set; }

		/// <summary>
		/// Возвращает или задает регион.
		/// </summary>
		public IRegion Region { get; set; }

		/// <summary>
		/// Возвращает или задает улицу.
		/// </summary>
		public IStreet Street { get; set; }

		/// <summary>
		/// Возвращает или задает номер дома.
		/// </summary>
		public String House { get; set; }

		/// <summary>
		/// Возвращает или задает номер строения. 
		/// </summary>
		public String Building { get; set; }

		/// <summary>
		/// Возвращает или задает номер квартиры.
		/// </summary>
		public String Flat { get; set; }

		/// <summary>
		/// Возвращает или задает номер подъезда. 
		/// </summary>
		public String Entrance { get; set; }

		/// <summary>
		/// Возвращает или задает этаж.
		/// </summary>
		public String Floor { get; set; }

		/// <summary>
		/// Возвращает или задает домофон. 
		/// </summary>
		public String Doorphone { get; set; }

		/// <summary>
		/// Возвращает или задает почтовый индекс. 
		/// </summary>
		public String Index { get; set; }

		/// <summary>
		/// Возвращает или задает идентификатор адреса в конфигурации картографии партнера.
		/// </summary>
		public String ExternalCartographyId { get; set; }

		/// <summary>
		/// Возвращает или задает дополнительную информацию.
		/// </summary>
		public String AdditionalInfo { get; set; }
		#endregion

		#region ISerializable members

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		private Address(SerializationInfo info, StreamingContext context)
		{
			// Address has no base entity and no Id; every field comes from its own key, and a
			// missing key throws SerializationException.
			Line1 = (String)info.GetValue("Line1", typeof(String));
			Line2 = (String)info.GetValue("Line2", typeof(String));
			// Region and Street are nested entities and are serialized with their own
			// GetObjectData, so they must be serializable as well.
			Region = (IRegion)info.GetValue("Region", typeof(IRegion));
			Street = (IStreet)info.GetValue("Street", typeof(IStreet));
			House = (String)info.GetValue("House", typeof(String));
			Building = (String)info.GetValue("Building", typeof(String));
			Flat = (String)info.GetValue("Flat", typeof(String));
			Entrance = (String)info.GetValue("Entrance", typeof(String));
			Floor = (String)info.GetValue("Floor", typeof(String));
			Doorphone = (String)info.GetValue("Doorphone", typeof(String));
			// Index holds the postal code as a string, so leading zeros and letters are kept.
			Index = (String)info.GetValue("Index", typeof(String));
			ExternalCartographyId = (String)info.GetValue("ExternalCartographyId", typeof(String));
			AdditionalInfo = (String)info.GetValue("AdditionalInfo", typeof(String));
		}

		/// <summary>
		/// Вызывается для заполнения объекта <see cref="SerializationInfo"/> данными, необходимыми для сериализации целевого объекта. 
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			// This set of keys must stay identical to the set the private constructor reads. Any
			// string left null is stored as null and read back as null.
			info.AddValue("Line1", Line1);
			info.AddValue("Line2", Line2);
			// A null Region or Street is written as null and restored as null.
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

		#endregion
	}
}
