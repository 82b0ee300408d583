/*
 * Enum-like type with exactly two instances, created through a private constructor so no others
 * can exist. Each instance keeps its constant name as _Value and builds a resource key from it.
 * Parse maps the exact name back to the shared instance, and VALUES lists both instances.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

// ReSharper disable once CheckNamespace

namespace Brarovo.Data
{
	[DataClass( "ProductImageType" )]
	[EnumClass]
	public class ProductImageType : LocalizableName< ProductImageType >
	{
		private readonly string __value;
		public string _Value
		{
			get
			{
				return this.__value;
			}
		}

		public static readonly ProductImageType CERTIFICATE_OF_COMPLIANCE = new ProductImageType( "CERTIFICATE_OF_COMPLIANCE" );
		public static readonly ProductImageType CERTIFICATE_OF_QUALITY = new ProductImageType( "CERTIFICATE_OF_QUALITY" );
		private readonly string __nameResId;
		private ProductImageType( string __value )
		{
			this.__value = __value;
			// For example, CERTIFICATE_OF_QUALITY gives the key
			// PRODUCTIMAGETYPE_NAME_CERTIFICATE_OF_QUALITY.
			this.__nameResId = "PRODUCTIMAGETYPE_NAME_" + __value;
		}
		public static ProductImageType Parse( string value )
		{
			switch( value )
			{
				case "CERTIFICATE_OF_COMPLIANCE" : return CERTIFICATE_OF_COMPLIANCE;
				case "CERTIFICATE_OF_QUALITY" : return CERTIFICATE_OF_QUALITY;
				// Matching is case-sensitive, so null or any other text lands here and throws
				// ArgumentException.
				default : throw new ArgumentException( "Undefined enum constant:" + value );
			}
		}

		public static ProductImageType[] VALUES
		{
			get
			{
				// Builds a new array on each call, so a caller changing it does not affect later
				// results.
				return new ProductImageType[]
				{
					CERTIFICATE_OF_COMPLIANCE, 
					CERTIFICATE_OF_QUALITY,
				};
			}
		}

		public override string NameResId
		{
			get
			{
				return this.__nameResId;
			}
		}
	}
}
