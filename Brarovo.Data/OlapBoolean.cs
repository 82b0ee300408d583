/*
 * A two-member string-backed enum class with TRUE and FALSE, a Parse method, an ordered VALUES
 * list and a localization key such as "OLAPBOOLEAN_NAME_TRUE".
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <metadataTag>EnumClass</metadataTag>
    [DataClass("OlapBoolean")]
    [EnumClass]
	public class OlapBoolean : LocalizableName<OlapBoolean>
	{
		private readonly string __value;
		private readonly string __nameResId;

		private OlapBoolean(string __value)
		{
			this.__value = __value;
			__nameResId = "OLAPBOOLEAN_NAME_" + __value;
		}

		public static OlapBoolean Parse(string value)
		{
			// Only the exact upper-case strings match; "true" or null throws ArgumentException
			// with the input appended to the message.
			switch (value)
			{
				case "TRUE":
					return TRUE;
				case "FALSE":
					return FALSE;
				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static OlapBoolean[] VALUES
		{
			// Returns a fresh array on each call, ordered TRUE then FALSE.
			get { return new[] { TRUE, FALSE }; }
		}

		public string _Value
		{
			get { return __value; }
		}

		public override string NameResId
		{
			get { return __nameResId; }
		}

		public static readonly OlapBoolean TRUE = new OlapBoolean("TRUE");
		public static readonly OlapBoolean FALSE = new OlapBoolean("FALSE");
	}
}
