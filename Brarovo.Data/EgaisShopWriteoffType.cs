/*
 * Defines the eleven EGAIS write-off act types as static instances of a class with a private
 * constructor. Each instance holds an upper-case key, used by Parse and _Value, and Russian text
 * kept as its EGAIS identifier. It also holds name and description resource ids built from the key
 * at construction, which feed localisation through the LocalizableName base. Parse and VALUES
 * enumerate the same eleven keys by hand.
 */
using System;
using Brarovo.Common;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Тип акта о списании.
	/// </summary>
	[DataClassAttribute("EgaisShopWriteoffType")]
	[EnumClass]
	public class EgaisShopWriteoffType : LocalizableName<EgaisShopWriteoffType>, ILocalizableDescription {

		/// <summary>
		/// Идентификатор типа в ЕГАИС.
		/// </summary>
		private readonly string egaisId;
		/// <summary>
		/// The key, which is distinct from egaisId. Parse matches only this value.
		/// </summary>
		private readonly string __value;
		private readonly string __nameResId;
		private readonly string __descriptionResId;

		/// <summary>
		/// Both resource ids are derived from the key. For example, SPOILAGE gives
		/// EGAISSHOPWRITEOFFTYPE_NAME_SPOILAGE and EGAISSHOPWRITEOFFTYPE_DESCRIPTION_SPOILAGE, so
		/// renaming a key changes which resources are looked up.
		/// </summary>
		private EgaisShopWriteoffType(string _value, string egaisId) {
			this.__value = _value;
			this.__nameResId = "EGAISSHOPWRITEOFFTYPE_NAME_" + _value;
			this.__descriptionResId = "EGAISSHOPWRITEOFFTYPE_DESCRIPTION_" + _value;
			this.egaisId = egaisId;
		}

		/// <summary>
		/// Получение типа по его строковому значению.
		/// </summary>
		public static EgaisShopWriteoffType Parse(string value) {
			// Exact, case-sensitive match on the key, never on EgaisId: Parse("Порча") throws,
			// Parse("SPOILAGE") returns SPOILAGE. Null or unknown input throws ArgumentException.
			switch (value) {
				case "MIXED":
					return MIXED;
				case "SHORTAGE":
					return SHORTAGE;
				case "REDUCTION":
					return REDUCTION;
				case "SPOILAGE":
					return SPOILAGE;
				case "TRANSPORT":
					return TRANSPORT;
				case "CHECK":
					return CHECK;
				case "SEIZURE":
					return SEIZURE;
				case "OTHER":
					return OTHER;
				case "SALES":
					return SALES;
				case "PRODUCTION":
					return PRODUCTION;
				case "COOKING":
					return COOKING;
				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>
		/// Все значения типа.
		/// </summary>
		public static EgaisShopWriteoffType[] VALUES {
			get {
				// Lists the eleven instances in declaration order, in a new array on each call. A
				// new type must be added here, in Parse, and as a static field.
				return new EgaisShopWriteoffType[] { MIXED, SHORTAGE, REDUCTION, SPOILAGE, TRANSPORT, CHECK, SEIZURE, OTHER, SALES, PRODUCTION, COOKING };
			}
		}

		public string _Value {
			get { return __value; }
		}

		/// <summary>
		/// Gives the LocalizableName base the name resource id computed once in the constructor.
		/// </summary>
		public override string NameResId {
			get { return __nameResId; }
		}

		/// <summary>
		/// The description counterpart of NameResId, using the same key suffix.
		/// </summary>
		public string DescriptionResId {
			get { return __descriptionResId; }
		}

		/// <summary>
		/// Идентификатор типа в ЕГАИС.
		/// </summary>
		public string EgaisId {
			// Returns the Russian text passed to the constructor, such as "Порча" for SPOILAGE,
			// rather than the key.
			get { return egaisId; }
		}

		/// <summary>
		/// Пересортица
		/// </summary>
		public static readonly EgaisShopWriteoffType MIXED = new EgaisShopWriteoffType("MIXED", "Пересортица");

		/// <summary>
		/// Недостача
		/// </summary>
		public static readonly EgaisShopWriteoffType SHORTAGE = new EgaisShopWriteoffType("SHORTAGE", "Недостача");

		/// <summary>
		/// Уценка
		/// </summary>
		public static readonly EgaisShopWriteoffType REDUCTION = new EgaisShopWriteoffType("REDUCTION", "Уценка");

		/// <summary>
		/// Порча
		/// </summary>
		public static readonly EgaisShopWriteoffType SPOILAGE = new EgaisShopWriteoffType("SPOILAGE", "Порча");

		/// <summary>
		/// Потери
		/// </summary>
		public static readonly EgaisShopWriteoffType TRANSPORT = new EgaisShopWriteoffType("TRANSPORT", "Потери");

		/// <summary>
		/// Проверки
		/// </summary>
		public static readonly EgaisShopWriteoffType CHECK = new EgaisShopWriteoffType("CHECK", "Проверки");

		/// <summary>
		/// Арест
		/// </summary>
		public static readonly EgaisShopWriteoffType SEIZURE = new EgaisShopWriteoffType("SEIZURE", "Арест");

		/// <summary>
		/// Иные цели
		/// </summary>
		public static readonly EgaisShopWriteoffType OTHER = new EgaisShopWriteoffType("OTHER", "Иные цели");

		/// <summary>
		/// Реализация
		/// </summary>
		public static readonly EgaisShopWriteoffType SALES = new EgaisShopWriteoffType("SALES", "Реализация");

		/// <summary>
		/// Производственные потери
		/// </summary>
		public static readonly EgaisShopWriteoffType PRODUCTION = new EgaisShopWriteoffType("PRODUCTION", "Производственные потери");

		/// <summary>
		/// Приготовление
		/// </summary>
		public static readonly EgaisShopWriteoffType COOKING = new EgaisShopWriteoffType("COOKING", "Приготовление");
	}
}
