/*
 * Acts as a fixed enumeration of four singleton instances. Because the constructor is private, the
 * values can be compared by reference. Each instance keeps its string value and a resource key
 * built from it for the localized name.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
	[DataClass( "AutoAdditionType" )]
	[EnumClass]
	public class AutoAdditionType : LocalizableName<AutoAdditionType>
	{
		public static readonly AutoAdditionType PER_PRODUCT = new AutoAdditionType( "PER_PRODUCT" );
		public static readonly AutoAdditionType PER_PERSON = new AutoAdditionType( "PER_PERSON" );
		public static readonly AutoAdditionType FOR_ORDER = new AutoAdditionType( "FOR_ORDER" );
		public static readonly AutoAdditionType BY_ZONE = new AutoAdditionType( "BY_ZONE" );

		readonly string __value;
		readonly string __nameResId;

		AutoAdditionType( string __value )
		{
			this.__value = __value;
			// For example, PER_PERSON gets the key AUTOADDITIONTYPE_NAME_PER_PERSON.
			__nameResId = "AUTOADDITIONTYPE_NAME_" + __value;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods" )]
		public static AutoAdditionType Parse( string value )
		{
			// Matching is exact and case-sensitive: "per_person", null or any other string falls
			// to the default branch and throws ArgumentException.
			switch( value )
			{
			case "PER_PRODUCT":
				return PER_PRODUCT;
			case "PER_PERSON":
				return PER_PERSON;
			case "FOR_ORDER":
				return FOR_ORDER;
			case "BY_ZONE":
				return BY_ZONE;
			default:
				throw new ArgumentException( "Undefined enum constant:" + value );
			}
		}

		public static AutoAdditionType[] VALUES
		{
			get
			{
				// A new array is built on each call, so changing it does not affect the constants.
				return new AutoAdditionType[] { PER_PRODUCT, PER_PERSON, FOR_ORDER, BY_ZONE };
			}
		}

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
