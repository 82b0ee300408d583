/*
 * Defines three print orientations as enum-like singleton instances. Parse turns a code into the
 * matching shared instance. Each instance carries a localization resource id derived from its
 * code.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
	[DataClass("PrintOrientation")]
	[EnumClass]
	public class PrintOrientation : LocalizableName<PrintOrientation>
	{
		/// <summary>
		/// The match is exact and case-sensitive; any other string, including null, throws
		/// ArgumentException.
		/// </summary>
		public static PrintOrientation Parse(string value)
		{
			switch (value)
			{
				case "DEFAULT":
					return DEFAULT;
				case "TOP_TO_BOTTOM":
					return TOP_TO_BOTTOM;
				case "BOTTOM_TO_TOP":
					return BOTTOM_TO_TOP;

				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}
		
		/// <summary>
		/// Returns a freshly allocated array in declaration order on each call.
		/// </summary>
		public static PrintOrientation[] VALUES
		{
			get
			{
				return new[]
				{
					DEFAULT,
					TOP_TO_BOTTOM,
					BOTTOM_TO_TOP
				};
			}
		}

		public static readonly PrintOrientation DEFAULT = new PrintOrientation("DEFAULT");
		public static readonly PrintOrientation TOP_TO_BOTTOM = new PrintOrientation("TOP_TO_BOTTOM");
		public static readonly PrintOrientation BOTTOM_TO_TOP = new PrintOrientation("BOTTOM_TO_TOP");

		
		readonly string __value; 

		PrintOrientation(string __value) : base()
		{
			this.__value = __value;
			// For example, TOP_TO_BOTTOM gets the resource id PRINTORIENTATION_NAME_TOP_TO_BOTTOM.
			this.__nameResId = "PRINTORIENTATION_NAME_" + __value;
		}

		readonly string __nameResId;

		public string _Value
		{
			get { return __value; }
		}
		
		public override string NameResId
		{
			get { return __nameResId; }
		}
	}
}
