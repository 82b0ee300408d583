/*
 * Closed set of seven alcohol categories written as a string-backed enumeration. Each static
 * instance keeps its string value for serialization and a resource id for its localized name.
 * Parse maps a string back to the matching instance, and VALUES lists all seven.
 */
using System;
using Brarovo.Common.Localization;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("AlcoholMarkingPluginAlcoholType")]
	[Brarovo.Framework.Data.EnumClassAttribute()]
	public partial class AlcoholMarkingPluginAlcoholType : LocalizableName<AlcoholMarkingPluginAlcoholType> {
		/// <summary>
		/// Matching is exact and case-sensitive; lowercase or unknown text, or null, falls to
		/// default and throws ArgumentException whose message ends with the rejected text.
		/// </summary>
		public static AlcoholMarkingPluginAlcoholType Parse(string value) {
			switch (value) {
				case "LIQUOR": return LIQUOR;
				case "RETAIL_LIQUOR": return RETAIL_LIQUOR;
				case "COCKTAIL_LIQUOR": return COCKTAIL_LIQUOR;
				case "DRAUGHT_BEER": return DRAUGHT_BEER;
				case "COCKTAIL_DRAUGHT_BEER": return COCKTAIL_DRAUGHT_BEER;
				case "PACKED_BEER": return PACKED_BEER;
				case "COCKTAIL_PACKED_BEER": return COCKTAIL_PACKED_BEER;
				default: throw new ArgumentException("Undefined enum constant:" + value);
			}
		}
		
		/// <summary>
		/// A new array is allocated on each access, in declaration order; a new constant has to be
		/// added here and in Parse as well.
		/// </summary>
		public static AlcoholMarkingPluginAlcoholType[] VALUES => new[] {
			LIQUOR, RETAIL_LIQUOR, COCKTAIL_LIQUOR, DRAUGHT_BEER, COCKTAIL_DRAUGHT_BEER, PACKED_BEER, COCKTAIL_PACKED_BEER
		};
		
		private readonly string __value;
		public string _Value => __value;
		
		/// <summary>
		/// The constructor is private, so these seven fields are the only instances and reference
		/// equality identifies a category.
		/// </summary>
		public static readonly AlcoholMarkingPluginAlcoholType LIQUOR = new AlcoholMarkingPluginAlcoholType("LIQUOR");
		public static readonly AlcoholMarkingPluginAlcoholType RETAIL_LIQUOR = new AlcoholMarkingPluginAlcoholType("RETAIL_LIQUOR");
		public static readonly AlcoholMarkingPluginAlcoholType COCKTAIL_LIQUOR = new AlcoholMarkingPluginAlcoholType("COCKTAIL_LIQUOR");
		public static readonly AlcoholMarkingPluginAlcoholType DRAUGHT_BEER = new AlcoholMarkingPluginAlcoholType("DRAUGHT_BEER");
		public static readonly AlcoholMarkingPluginAlcoholType COCKTAIL_DRAUGHT_BEER = new AlcoholMarkingPluginAlcoholType("COCKTAIL_DRAUGHT_BEER");
		public static readonly AlcoholMarkingPluginAlcoholType PACKED_BEER = new AlcoholMarkingPluginAlcoholType("PACKED_BEER");
		public static readonly AlcoholMarkingPluginAlcoholType COCKTAIL_PACKED_BEER = new AlcoholMarkingPluginAlcoholType("COCKTAIL_PACKED_BEER");
		
		private readonly string __nameResId;
		public override string NameResId => __nameResId;
		
		/// <summary>
		/// For example PACKED_BEER yields ALCOHOLMARKINGPLUGINALCOHOLTYPE_NAME_PACKED_BEER as its
		/// NameResId.
		/// </summary>
		private AlcoholMarkingPluginAlcoholType(string __value) {
			this.__value = __value;
			__nameResId = "ALCOHOLMARKINGPLUGINALCOHOLTYPE_NAME_" + __value;
		}
	}
}
