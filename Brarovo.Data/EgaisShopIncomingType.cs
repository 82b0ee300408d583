/*
 * Defines the closed set of shop incoming types as an enum-like class with four shared instances.
 * Each instance keeps its string value, two resource ids built from that value (one for the name
 * and one for the description) and a separate EgaisId string given at construction. Parse turns a
 * stored value back into the shared instance.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisShopIncomingType")]
	[EnumClassAttribute]
	public class EgaisShopIncomingType : LocalizableName<EgaisShopIncomingType>, ILocalizableDescription
	{
		/// <summary>
		/// The second argument becomes EgaisId, which is kept apart from the value used by Parse
		/// and in the resource ids.
		/// </summary>
		public static readonly EgaisShopIncomingType MIXED = new EgaisShopIncomingType("MIXED", "Пересортица");
		public static readonly EgaisShopIncomingType SURPLUS = new EgaisShopIncomingType("SURPLUS", "Излишки");
		public static readonly EgaisShopIncomingType OPENING = new EgaisShopIncomingType("OPENING", "Продукция, полученная до 01.01.2016");
		public static readonly EgaisShopIncomingType PRODUCTION = new EgaisShopIncomingType("PRODUCTION", "Производство_Сливы");

		private readonly string egaisId;
		private readonly string __value;
		private readonly string __nameResId;
		private readonly string __descriptionResId;

		private EgaisShopIncomingType(string __value, string egaisId)
		{
			this.__value = __value;
			// For example, SURPLUS yields EGAISSHOPINCOMINGTYPE_NAME_SURPLUS and
			// EGAISSHOPINCOMINGTYPE_DESCRIPTION_SURPLUS.
			this.__nameResId = ("EGAISSHOPINCOMINGTYPE_NAME_" + __value);
			this.__descriptionResId = ("EGAISSHOPINCOMINGTYPE_DESCRIPTION_" + __value);
			this.egaisId = egaisId;
		}

		public new static EgaisShopIncomingType Parse(string value)
		{
			// The match is exact and case-sensitive; other strings and null throw
			// ArgumentException.
			switch (value)
			{
				case "MIXED":
					return MIXED;
				case "SURPLUS":
					return SURPLUS;
				case "OPENING":
					return OPENING;
				case "PRODUCTION":
					return PRODUCTION;
				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		[NotNull]
		public new static EgaisShopIncomingType[] VALUES
		{
			get => new EgaisShopIncomingType[] {
				MIXED, SURPLUS, OPENING, PRODUCTION
			};
		}

		public string _Value => __value;

		public override string NameResId => __nameResId;

		public string DescriptionResId => __descriptionResId;
		public string EgaisId => egaisId;
	}
}
