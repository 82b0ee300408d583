/*
 * Defines four house range kinds, ALL, EVEN, ODD and SPECIFIC_NUMBERS, as static instances, each
 * with a string value, a localization resource id and an integer id.
 */
namespace Brarovo.Data
{
	using System;
	using Brarovo.Framework.Data;

	using Brarovo.Common.Localization;

	[DataClass("HousesRangeType")]
	[EnumClass]
	public class HousesRangeType : LocalizableName<HousesRangeType>
	{
		private readonly int id;

		private readonly string __value;

		private readonly string __nameResId;

		/// <summary>
		/// Private, so other code cannot add values; the resource id is the prefix plus the value.
		/// </summary>
		private HousesRangeType(string __value, int id)
		{

			this.__value = __value;
			this.__nameResId = "HOUSESRANGETYPE_NAME_" + __value;
			this.id = id;
		}


		/// <summary>
		/// Matching is exact and case-sensitive, so anything else, null included, throws
		/// ArgumentException.
		/// </summary>
		public static HousesRangeType Parse(String value)
		{

			switch(value)
			{ 

				case "ALL":
				   return ALL;

				case "EVEN":
				   return EVEN;

				case "ODD":
				   return ODD;

				case "SPECIFIC_NUMBERS":
				   return SPECIFIC_NUMBERS;

				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}

		}

		/// <summary>
		/// The ids run from 0 to 3 in the same order as VALUES.
		/// </summary>
		public static readonly HousesRangeType ALL = new HousesRangeType("ALL", 0);

		public static readonly HousesRangeType EVEN = new HousesRangeType("EVEN", 1);

		public static readonly HousesRangeType ODD = new HousesRangeType("ODD", 2);

		public static readonly HousesRangeType SPECIFIC_NUMBERS = new HousesRangeType("SPECIFIC_NUMBERS", 3);

		public static HousesRangeType[] VALUES { get{ return new HousesRangeType[]{ ALL, EVEN, ODD, SPECIFIC_NUMBERS }; } }

		public string _Value { get{ return __value; } }

		public override string NameResId { get{ return __nameResId; } }

		public int Id { get{ return id; } }

	}
}
