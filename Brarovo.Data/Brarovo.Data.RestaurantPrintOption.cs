/*
 * Defines three restaurant print options, NONE, TAPE and TAPE_AND_CR, as enum-like singleton
 * instances, each with a localization resource id built from its code. Parse returns the shared
 * instance for a code.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
	[DataClass("RestaurantPrintOption")]
	[EnumClass]
	public class RestaurantPrintOption : LocalizableName<RestaurantPrintOption>
	{
		/// <summary>
		/// Codes must match exactly, including case; anything else, null included, throws
		/// ArgumentException.
		/// </summary>
		public static RestaurantPrintOption Parse(string value)
		{
			switch (value)
			{
				case "NONE":
					return NONE;
				case "TAPE":
					return TAPE;
				case "TAPE_AND_CR":
					return TAPE_AND_CR;

				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}
		
		/// <summary>
		/// Returns a newly allocated array listing the options in declaration order.
		/// </summary>
		public static RestaurantPrintOption[] VALUES
		{
			get
			{
				return new[]
				{
					NONE,
					TAPE,
					TAPE_AND_CR
				};
			}
		}

		public static readonly RestaurantPrintOption NONE = new RestaurantPrintOption("NONE");
		public static readonly RestaurantPrintOption TAPE = new RestaurantPrintOption("TAPE");
		public static readonly RestaurantPrintOption TAPE_AND_CR = new RestaurantPrintOption("TAPE_AND_CR");

		
		readonly string __value; 

		RestaurantPrintOption(string __value) : base()
		{
			this.__value = __value;
			// TAPE_AND_CR, for instance, becomes RESTAURANTPRINTOPTION_NAME_TAPE_AND_CR.
			this.__nameResId = "RESTAURANTPRINTOPTION_NAME_" + __value;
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
