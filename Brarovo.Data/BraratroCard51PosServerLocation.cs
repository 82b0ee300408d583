/*
 * Closed set of three location constants built as a class. Each instance keeps its raw string and
 * a name resource id made by appending that string to a fixed prefix. Parse turns the raw string
 * back into the shared instance.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
	[EnumClass]
	[DataClass("BraratroCard51PosServerLocation")]
	public class BraratroCard51PosServerLocation : LocalizableName<BraratroCard51PosServerLocation>
	{
		public static readonly BraratroCard51PosServerLocation
			MAIN_CASH_REGISTER = new BraratroCard51PosServerLocation("MAIN_CASH_REGISTER");
		public static readonly BraratroCard51PosServerLocation 
			SERVER = new BraratroCard51PosServerLocation("SERVER");
		public static readonly BraratroCard51PosServerLocation 
			MANUAL = new BraratroCard51PosServerLocation("MANUAL");
		
		readonly string __value;
		readonly string __nameResId;
		
		/// <summary>
		/// Private, so the three static fields are the only instances and comparing references
		/// between them is enough.
		/// </summary>
		BraratroCard51PosServerLocation(string __value) 
		{
			this.__value = __value;
			this.__nameResId = "IIKOCARD51POSSERVERLOCATION_NAME_" + __value;
		}
		
		/// <summary>
		/// Case-sensitive exact match; any other string, null included, falls to default and throws
		/// ArgumentException.
		/// </summary>
		public static BraratroCard51PosServerLocation Parse(string value)
		{
			switch(value)
			{
				case "MAIN_CASH_REGISTER":
					return MAIN_CASH_REGISTER;
				case "SERVER":
					return SERVER;
				case "MANUAL":
					return MANUAL;
				default:
					throw new System.ArgumentException("Undefined enum constant:" + value);
			}
		}
		
		/// <summary>
		/// Builds a new array on each call, so edits made by one caller do not reach others.
		/// </summary>
		public static BraratroCard51PosServerLocation[] VALUES
		{
			get
			{
				return new BraratroCard51PosServerLocation[] { MAIN_CASH_REGISTER, SERVER, MANUAL };
			}
		}
		
		public string _Value
		{
			get
			{
				return __value;
			}
		}
		
		public override string NameResId
		{
			get
			{
				return __nameResId;
			}
		}
	}
}
