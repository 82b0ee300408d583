using System;
using Brarovo.Framework.Common.CommonClasses;
using Brarovo.Framework.Data;
using Brarovo.Framework;
using Brarovo.Framework.Data.QueriesAndViews;
using Brarovo.Framework.Common;

namespace Brarovo.Data
{
	/// <summary>
	/// Адрес организации
	/// </summary>
	[DataClass("EgaisAddress")]
	public class EgaisAddress
	{
		/// <summary>
		/// Страна
		/// </summary>
		private string country;

		/// <summary>
		/// Почтовый индекс
		/// </summary>
		private string index;

		/// <summary>
		/// Код региона
		/// </summary>
		private string regionCode;

		/// <summary>
		/// Район
		/// </summary>
		private string area;

		/// <summary>
		/// Город
		/// </summary>
		private string city;

		/// <summary>
		/// Населенный пункт
		/// </summary>
		private string place;

		/// <summary>
		/// Улица
		/// </summary>
		private string street;

		/// <summary>
		/// Дом
		/// </summary>
		private string house;

		/// <summary>
		/// Здание или строение
		/// </summary>
		private string building;

		/// <summary>
		/// Литера
		/// </summary>
		private string liter;

		/// <summary>
		/// Дополнительная информация при отправке документа в заведение. В остальных случаях бывает пустой
		/// </summary>
		private string description;

		/// <summary>
		/// Parameterless constructor; all the parts stay null.
		/// </summary>
		public EgaisAddress()
		{
		}

		/// <summary>
		/// All parts are optional strings and are stored as given, with no validation or trimming.
		/// </summary>
		public EgaisAddress(string country, string index, string regionCode, string area, string city, string place, string street, string house, string building, string liter, string description)
		{
			this.country = country;
			this.index = index;
			this.regionCode = regionCode;
			this.area = area;
			this.city = city;
			this.place = place;
			this.street = street;
			this.house = house;
			this.building = building;
			this.liter = liter;
			this.description = description;
		}
		/// <summary>
		/// Страна
		/// </summary>
		public string Country
		{
			get { return country; }
			set
			{
				country = value;
			}
		}
		/// <summary>
		/// Почтовый индекс
		/// </summary>
		public string Index
		{
			get { return index; }
			set
			{
				index = value;
			}
		}
		/// <summary>
		/// Код региона
		/// </summary>
		public string RegionCode
		{
			get { return regionCode; }
			set
			{
				regionCode = value;
			}
		}
		/// <summary>
		/// Район
		/// </summary>
		public string Area
		{
			get { return area; }
			set
			{
				area = value;
			}
		}
		/// <summary>
		/// Город
		/// </summary>
		public string City
		{
			get { return city; }
			set
			{
				city = value;
			}
		}
		/// <summary>
		/// Населенный пункт
		/// </summary>
		public string Place
		{
			get { return place; }
			set
			{
				place = value;
			}
		}
		/// <summary>
		/// Улица
		/// </summary>
		public string Street
		{
			get { return street; }
			set
			{
				street = value;
			}
		}
		/// <summary>
		/// Дом
		/// </summary>
		public string House
		{
			get { return house; }
			set
			{
				house = value;
			}
		}
		/// <summary>
		/// Здание или строение
		/// </summary>
		public string Building
		{
			get { return building; }
			set
			{
				building = value;
			}
		}
		/// <summary>
		/// Литера
		/// </summary>
		public string Liter
		{
			get { return liter; }
			set
			{
				liter = value;
			}
		}

		/// <summary>
		/// Дополнительная информация при отправке документа в заведение. В остальных случаях бывает пустой
		/// </summary>
		public string Description { get { return description; } set { description = value; } }
	}

	/// <summary>
	/// Версия генерируемого документа (набор значений, получаемых из сервера)
	/// </summary>
	[DataClass("EgaisApiVersion")]
	[EnumClass]
	public class EgaisApiVersion
	{
		/// <summary>
		/// Текущая версия документа в сервере (конкретные версии документа, получаемых из сервера)
		/// </summary>
		private readonly string egaisCode;

		private readonly string __value;

		/// <summary>
		/// Pairs the constant's name, as used by Parse and ToString, with the registry's document
		/// element name.
		/// </summary>
		private EgaisApiVersion(string _value, string egaisCode)
		{
			this.__value = _value;
			this.egaisCode = egaisCode;
		}

		/// <summary>
		/// Accepts only "V1" to "V4"; any other string, including an EgaisCode such as
		/// "WayBill_v2", throws ArgumentException.
		/// </summary>
		public static EgaisApiVersion Parse(string value)
		{
			switch (value)
			{
			case "V1": return V1;
			case "V2": return V2;
			case "V3": return V3;
			case "V4": return V4;
			default: throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>
		/// A fresh array on each access, listed in ascending version order.
		/// </summary>
		public static EgaisApiVersion[] VALUES => new EgaisApiVersion[]
			{
				V1,
				V2,
				V3,
				V4
			};

		/// <summary>
		/// V1 uses the unsuffixed "WayBill", while the later versions append "_vN".
		/// </summary>
		public static readonly EgaisApiVersion V1 = new EgaisApiVersion("V1", "WayBill");

		public static readonly EgaisApiVersion V2 = new EgaisApiVersion("V2", "WayBill_v2");

		public static readonly EgaisApiVersion V3 = new EgaisApiVersion("V3", "WayBill_v3");

		public static readonly EgaisApiVersion V4 = new EgaisApiVersion("V4", "WayBill_v4");

		public string _Value { get { return __value; } }

		public override string ToString()
		{
			return __value;
		}

		/// <summary>
		/// Текущая версия документа в сервере (конкретные версии документа, получаемых из сервера)
		/// </summary>
		public string EgaisCode { get { return egaisCode; } }
	}
}
