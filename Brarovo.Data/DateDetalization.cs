/*
 * A closed set of seven date granularities, each a shared static instance holding a string value
 * and a localization key built from that value. Parse maps the exact string to its instance, and
 * VALUES lists all seven in declaration order.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <metadataTag>EnumClass</metadataTag>
    [DataClass("DateDetalization")]
    [EnumClass]
	public class DateDetalization : LocalizableName<DateDetalization>
	{
		private readonly string __value;
		private readonly string __nameResId;

		private DateDetalization(string __value)
		{
			this.__value = __value;
			// For example, "DAY" yields the key "DATEDETALIZATION_NAME_DAY".
			__nameResId = "DATEDETALIZATION_NAME_" + __value;
		}

		public static DateDetalization Parse(string value)
		{
			// The match is ordinal and case-sensitive, so "day" or null falls to the default
			// branch and throws ArgumentException; a matched value is the same object as the
			// static field.
			switch (value)
			{
				case "TOTAL_ONLY":
					return TOTAL_ONLY;
				case "DAY":
					return DAY;
				case "MONTH":
					return MONTH;
				case "YEAR":
					return YEAR;
				case "HALF_MONTH":
					return HALF_MONTH;
				case "QUARTER":
					return QUARTER;
				case "WEEK":
					return WEEK;
				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static DateDetalization[] VALUES
		{
			// Builds a new array on each call, so changing it doesn't affect later callers.
			get { return new[] { TOTAL_ONLY, DAY, MONTH, YEAR, HALF_MONTH, QUARTER, WEEK }; }
		}

		public string _Value
		{
			get { return __value; }
		}

		public override string NameResId
		{
			get { return __nameResId; }
		}

		public static readonly DateDetalization TOTAL_ONLY = new DateDetalization("TOTAL_ONLY");
		public static readonly DateDetalization DAY = new DateDetalization("DAY");
		public static readonly DateDetalization MONTH = new DateDetalization("MONTH");
		public static readonly DateDetalization YEAR = new DateDetalization("YEAR");
		public static readonly DateDetalization HALF_MONTH = new DateDetalization("HALF_MONTH");
		public static readonly DateDetalization QUARTER = new DateDetalization("QUARTER");
		public static readonly DateDetalization WEEK = new DateDetalization("WEEK");
	}
}
