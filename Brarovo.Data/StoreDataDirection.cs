/*
 * A three-member enum class with INOUT, IN and OUT. Each member is a shared instance with its
 * string value and a localization key such as "STOREDATADIRECTION_NAME_IN". Parse returns the
 * instance for an exact string, and VALUES lists INOUT, IN and OUT in that order.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <metadataTag>EnumClass</metadataTag>
    [DataClass("StoreDataDirection")]
    [EnumClass]
	public class StoreDataDirection : LocalizableName<StoreDataDirection>
	{
		private readonly string __value;
		private readonly string __nameResId;

		private StoreDataDirection(string __value)
		{
			this.__value = __value;
			__nameResId = "STOREDATADIRECTION_NAME_" + __value;
		}

		public static StoreDataDirection Parse(string value)
		{
			// Matching is ordinal and case-sensitive, so "in" or null ends in ArgumentException.
			switch (value)
			{
				case "INOUT":
					return INOUT;
				case "IN":
					return IN;
				case "OUT":
					return OUT;
				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static StoreDataDirection[] VALUES
		{
			// Freshly allocated on each call.
			get { return new[] { INOUT, IN, OUT }; }
		}

		public string _Value
		{
			get { return __value; }
		}

		public override string NameResId
		{
			get { return __nameResId; }
		}

		public static readonly StoreDataDirection INOUT = new StoreDataDirection("INOUT");
		public static readonly StoreDataDirection IN = new StoreDataDirection("IN");
		public static readonly StoreDataDirection OUT = new StoreDataDirection("OUT");
	}
}
