using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Адрес пользователя или заказчика.
    /// </summary>
	public sealed class Address
	{
		private readonly string line1;
		private readonly string line2;

		private readonly string house;
		private readonly string building;
		private readonly string flat;
		private readonly string entrance;
		private readonly string floor;
		private readonly string doorphone;
		private readonly string index;
		private readonly string additionalInfo;
		private readonly Guid streetId;
		private readonly IRegion region;
	    private readonly bool isMain;
		private readonly string externalCartographyId;

		private readonly string title;
		private readonly string subtitle;
		private readonly int? distance;

		/// <summary>
		/// The cached street is not persisted. When set, it is returned instead of looking the
		/// street up by StreetId.
		/// </summary>
		[Transient]
		private IStreetEntity street;

		/// <summary>
		/// Адрес введенный пользователем в "свободной" форме.
		/// </summary>
		public string Line1 => line1;

		/// <summary>
		/// Адрес введенный пользователем в "свободной" форме
		/// без упоминания населенного пункта. Содержит данные введенные пользователем
		/// без населенного пункта в свободной форме + сформированные по полям адреса.
		/// </summary>
		public string Line2 => line2;

        /// <summary>
        /// Строка с номером дома.
        /// </summary>
        public string House => house;

        /// <summary>
        /// Строка с описанием строения, корпуса, дома.
        /// </summary>
        public string Building => building;

        /// <summary>
        /// Номер квартиры.
        /// </summary>
        public string Flat => flat;

        /// <summary>
        /// Строка с целочисленным номером подъезда.
        /// </summary>
        public string Entrance => entrance;

        /// <summary>
        /// Строка с целочисленным номером этажа.
        /// </summary>
        public string Floor => floor;

        /// <summary>
        /// Строка с кодом домофона.
        /// </summary>
        public string Doorphone => doorphone;

        /// <summary>
        /// Строка с индексом.
        /// </summary>
        public string Index => index;

        /// <summary>
        /// Строка с кодом.
        /// </summary>
        public string ExternalCartographyId => externalCartographyId;

        /// <summary>
        /// Строка с дополнительной информацией.
        /// </summary>
        public string AdditionalInfo => additionalInfo;

        /// <summary>
        /// ID улицы.
        /// </summary>
        public Guid StreetId => streetId;

        /// <summary>
        /// Объект, описывающий регион (альтернатива адресу "свободной" формы).
        /// </summary>
        public IRegion Region => region;

        /// <summary>
        /// Основной ли это адрес.
        /// </summary>
        public bool IsMain => isMain;

        /// <summary>
        /// Название адреса для отображения. Если <see langword="null"/>, отображается <see cref="Subtitle"/>
        /// </summary>
        public string Title => title;

        /// <summary>
        /// Адрес для отображения. Если <see langword="null"/>, отображается <see cref="Title"/>
        /// </summary>
        public string Subtitle => subtitle;

	    /// <summary>
	    /// Информация о расстоянии до адреса. 
	    /// </summary>
	    public int? Distance => distance;

		/// <summary>
		/// Конструктор вызывается перед обращением к БД.
		/// </summary>
		private Address() { }

	    /// <summary>
	    /// Создание представления сущности <see cref="IAddress"/>.
	    /// </summary>
	    /// <param name="house">Строка с номером дома.</param>
	    /// <param name="building">Строка с описанием строения, корпуса, дома.</param>
	    /// <param name="flat">Строка с описанием квартиры.</param>
	    /// <param name="entrance">Строка с целочисленным номером подъезда.</param>
	    /// <param name="floor">Строка с целочисленным номером этажа.</param>
	    /// <param name="doorphone">Строка с кодом домофона.</param>
	    /// <param name="index">Строка с индексом.</param>
	    /// <param name="externalCartographyId">Строка с кодом.</param>
	    /// <param name="additionalInfo">Строка с дополнительной информацией.</param>
	    /// <param name="streetId">ИД улицы.</param>
	    /// <param name="region">Регион.</param>
	    /// <param name="isMain">Основной ли это адрес.</param>
		public Address(string house, string building, string flat, string entrance, string floor, string doorphone, string index,
			string externalCartographyId, string additionalInfo, Guid streetId, IRegion region, bool isMain)
	    {
		    this.house = house;
		    this.building = building;
		    this.flat = flat;
		    this.entrance = entrance;
		    this.floor = floor;
		    this.doorphone = doorphone;
		    this.index = index;
		    this.externalCartographyId = externalCartographyId;
		    this.additionalInfo = additionalInfo;
		    this.streetId = streetId;
		    this.region = region;
		    this.isMain = isMain;

		    // Line1 and Line2 are derived from the other fields, so they must be computed after
		    // all fields are assigned.
		    this.line1 = this.GetOrCalculateLine1();
			this.line2 = this.CalculateLine2();
	    }

	    /// <summary>
	    /// Создание представления сущности <see cref="IAddress"/>.
	    /// </summary>
	    /// <param name="line1">Адрес введенный пользователем в "свободной" форме.</param>
	    /// <param name="line2">Адрес введенный пользователем в "свободной" форме
	    /// без упоминания населенного пункта. Содержит данные введенные пользователем
	    /// без населенного пункта в свободной форме + сформированные по полям адреса.</param>
	    /// <param name="house">Строка с номером дома.</param>
	    /// <param name="building">Строка с описанием строения, корпуса, дома.</param>
	    /// <param name="flat">Строка с описанием квартиры.</param>
	    /// <param name="entrance">Строка с целочисленным номером подъезда.</param>
	    /// <param name="floor">Строка с целочисленным номером этажа.</param>
	    /// <param name="doorphone">Строка с кодом домофона.</param>
	    /// <param name="index">Строка с индексом.</param>
	    /// <param name="externalCartographyId">Строка с кодом.</param>
	    /// <param name="additionalInfo">Строка с дополнительной информацией.</param>
	    /// <param name="streetId">ИД улицы.</param>
	    /// <param name="region">Регион.</param>
	    /// <param name="isMain">Основной ли это адрес.</param>
		public Address(string line1, string line2, string house, string building, string flat, string entrance, string floor, string doorphone, string index,
			string externalCartographyId, string additionalInfo, Guid streetId, IRegion region, bool isMain)
	    {
		    // Both lines are stored exactly as given; nothing is derived from the other fields.
		    this.line1 = line1;
		    this.line2 = line2;
		    this.house = house;
		    this.building = building;
		    this.flat = flat;
		    this.entrance = entrance;
		    this.floor = floor;
		    this.doorphone = doorphone;
		    this.index = index;
		    this.externalCartographyId = externalCartographyId;
		    this.additionalInfo = additionalInfo;
		    this.streetId = streetId;
		    this.region = region;
		    this.isMain = isMain;
	    }

		/// <summary>
		/// Конструктор представления <see cref="IAddress"/> для отображения
		/// результатов поиска по строке.
		/// </summary>
		/// <param name="line1">Адрес введенный пользователем в "свободной" форме.</param>
		/// <param name="line2">Адрес введенный пользователем в "свободной" форме
		/// без упоминания населенного пункта. Содержит данные введенные пользователем
		/// без населенного пункта в свободной форме + сформированные по полям адреса.</param>
		/// <param name="house">Строка с номером дома.</param>
		/// <param name="building">Строка с описанием строения, корпуса, дома.</param>
		/// <param name="flat">Строка с описанием квартиры.</param>
		/// <param name="entrance">Строка с целочисленным номером подъезда.</param>
		/// <param name="floor">Строка с целочисленным номером этажа.</param>
		/// <param name="doorphone">Строка с кодом домофона.</param>
		/// <param name="index">Строка с индексом.</param>
		/// <param name="externalCartographyId">Строка с кодом.</param>
		/// <param name="additionalInfo">Строка с дополнительной информацией.</param>
		/// <param name="streetId">ИД улицы.</param>
		/// <param name="region">Регион.</param>
		/// <param name="isMain">Основной ли это адрес.</param>
		/// <param name="title">Название адреса для отображения. Если <see langword="null"/>, отображается
		/// <see cref="Subtitle"/>.</param>
		/// <param name="subtitle">Адрес для отображения. Если <see langword="null"/>, отображается
		/// <see cref="Title"/>.</param>
		/// <param name="distance">Информация о расстоянии до адреса.</param>
		public Address(string line1, string line2, string house, string building, string flat, string entrance, string floor, string doorphone, string index,
			string externalCartographyId, string additionalInfo, Guid streetId, IRegion region, bool isMain, string title, string subtitle, int? distance) :
				this(line1, line2, house, building, flat, entrance, floor, doorphone, index, externalCartographyId,
					additionalInfo, streetId, region, isMain)
		{
			// Display fields are set only by this constructor and are null in the others.
			this.title = title;
			this.subtitle = subtitle;
			this.distance = distance;
		}

		/// <summary>
		/// Получить улицу адреса.
		/// </summary>
		public IStreetEntity GetStreet() => street ?? ServiceFactory.Instance.CommonEntities.Get<IStreetEntity>(StreetId);

		/// <summary>
		/// Получить улицу адреса.
		/// </summary>
		public IStreetEntity TryGetStreet() => street ?? ServiceFactory.Instance.CommonEntities.TryGet<IStreetEntity>(StreetId);

		/// <summary>
		/// Устанавливает улицу адреса.
		/// </summary>
		/// <param name="streetEntity">улица.</param>
		/// <exception cref="ArgumentNullException"><paramref name="streetEntity"/> is <see langword="null"/>.</exception>
		public void SetStreet(IStreetEntity streetEntity)
		{
			if (streetEntity == null)
				throw new ArgumentNullException(nameof(streetEntity));

			// Later GetStreet and TryGetStreet calls return this entity without a lookup.
			street = streetEntity;
		}

		/// <summary>
		/// Возвращает адрес данных для транспортного слоя.
		/// </summary>
		/// <param name="address">Адрес <see cref="IAddress"/>.</param>
		/// <returns>Адрес для транспортного слоя.</returns>
		public static Address FromAddress(IAddress address)
		{
			if (address == null)
				throw new ArgumentNullException(nameof(address));

			// The result always has a null region and is never marked as main, and display fields
			// are left empty. The address's Street must be non-null because its Id is read
			// directly.
			return new Address(
				address.Line1,
				address.Line2,
				address.House,
				address.Building,
				address.Flat,
				address.Entrance,
				address.Floor,
				address.Doorphone,
				address.Index,
				address.ExternalCartographyId,
				address.AdditionalInfo,
				address.Street.Id,
				null,
				false);
		}

		public sealed class AddressesEqualityComparer : IEqualityComparer<Address>
		{
			/// <summary>
			/// Private constructor; the single shared Instance is meant to be used.
			/// </summary>
			private AddressesEqualityComparer() { }

			public static IEqualityComparer<Address> Instance { get; } = new AddressesEqualityComparer();

			public bool Equals(Address x, Address y)
			{
				if (ReferenceEquals(x, y))
					return true;

				if (x == null || y == null)
					return false;

				// ExternalCartographyId, IsMain, Title, Subtitle and Distance do not affect
				// equality. Region is compared with its own Equals.
				return string.Equals(x.Line1, y.Line1)
					   && string.Equals(x.Line2, y.Line2)
					   && GuidComparer.Default.Equals(x.StreetId, y.StreetId)
					   && string.Equals(x.House, y.House)
					   && string.Equals(x.Building, y.Building)
					   && string.Equals(x.Flat, y.Flat)
					   && string.Equals(x.Entrance, y.Entrance)
					   && string.Equals(x.Floor, y.Floor)
					   && string.Equals(x.Doorphone, y.Doorphone)
					   && string.Equals(x.Index, y.Index)
					   && string.Equals(x.AdditionalInfo, y.AdditionalInfo)
					   && Equals(x.Region, y.Region);
			}

			public int GetHashCode(Address obj)
			{
				// Hashes exactly the fields used by Equals, so equal addresses get equal hashes.
				// Each step multiplies by 397 and XORs in the next field, with null fields counted
				// as 0.
				return ((((((((((
					(obj.House != null ? obj.House.GetHashCode() : 0) * 397
						^ (obj.Building != null ? obj.Building.GetHashCode() : 0)) * 397
						^ (obj.Flat != null ? obj.Flat.GetHashCode() : 0)) * 397
						^ (obj.Entrance != null ? obj.Entrance.GetHashCode() : 0)) * 397
						^ (obj.Floor != null ? obj.Floor.GetHashCode() : 0)) * 397
						^ (obj.Doorphone != null ? obj.Doorphone.GetHashCode() : 0)) * 397
						^ (obj.Index != null ? obj.Index.GetHashCode() : 0)) * 397
						^ (obj.AdditionalInfo != null ? obj.AdditionalInfo.GetHashCode() : 0)) * 397
						^ GuidComparer.Default.GetHashCode(obj.StreetId)) * 397
						^ (obj.Region != null ? obj.Region.GetHashCode() : 0)) * 397
						^ (obj.Line1 != null ? obj.Line1.GetHashCode() : 0)) * 397
						^ (obj.Line2 != null ? obj.Line2.GetHashCode() : 0);
			}
		}
	}
}
