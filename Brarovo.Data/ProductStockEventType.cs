/*
 * Models a closed set of product-stock event kinds as a class with three static instances. Each
 * instance holds its code string and a localization resource key built from that code. Parse maps
 * a code back to the shared instance, so instances can be compared by reference.
 */
using Brarovo.Common.Localization;
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Тип события по товарному запасу
	/// </summary>
	[DataClass("ProductStockEventType")]
	[EnumClass]
	public class ProductStockEventType : LocalizableName<ProductStockEventType>
	{
		/// <summary>
		/// Варка
		/// </summary>
		public static readonly ProductStockEventType COOK = new ProductStockEventType("COOK");
		/// <summary>
		/// Списание
		/// </summary>
		public static readonly ProductStockEventType WROFF = new ProductStockEventType("WROFF");
		/// <summary>
		/// Истечение срока годности
		/// </summary>
		public static readonly ProductStockEventType EXPIRE = new ProductStockEventType("EXPIRE");

		private readonly string __value;
		public string _Value { get { return this.__value; } }

		private readonly string __nameResId;
		public override string NameResId { get { return this.__nameResId; } }

		private ProductStockEventType(string __value)
		{
			this.__value = __value;
			// For the code "COOK", the key is "PRODUCTSTOCKEVENTTYPE_NAME_COOK".
			this.__nameResId = "PRODUCTSTOCKEVENTTYPE_NAME_" + __value;
		}

		public static ProductStockEventType Parse(string value)
		{
			switch (value)
			{
				case "COOK" :
					return COOK;
				case "WROFF" :
					return WROFF;
				case "EXPIRE" :
					return EXPIRE;
				// Matching is exact and case-sensitive; any other string, null included, throws
				// ArgumentException.
				default :
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static ProductStockEventType[] VALUES
		{
			get
			{
				// A new array is built on each call, so a caller that changes it does not affect
				// other callers.
				return new ProductStockEventType[] { 
					COOK,
					WROFF,
					EXPIRE
				};
			}
		}
	}
}
