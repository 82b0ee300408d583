/*
 * Defines a closed set of order kinds as shared static instances: common, courier delivery and
 * pickup. Each instance keeps its code and a resource id built by prefixing that code. Parse maps
 * a code string back to the shared instance, and VALUES lists all three.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

// ReSharper disable InconsistentNaming
namespace Brarovo.Data
{
	/// <summary>
	/// Разновидность заказа
	/// </summary>
	[DataClass("OrderServiceType")]
	[EnumClass]
	public class OrderServiceType : LocalizableName<OrderServiceType>
	{
		/// <summary>
		/// Обычный заказ
		/// </summary>
		public static readonly OrderServiceType COMMON = new OrderServiceType("COMMON");

		/// <summary>
		/// Доставка курьером
		/// </summary>
		public static readonly OrderServiceType DELIVERY_BY_COURIER = new OrderServiceType("DELIVERY_BY_COURIER");

		/// <summary>
		/// Выдача заказа
		/// </summary>
		public static readonly OrderServiceType DELIVERY_PICKUP = new OrderServiceType("DELIVERY_PICKUP");

		private readonly string __value;

		private readonly string __nameResId;

		/// <summary>
		/// Private, so the three static fields are the only instances; the code DELIVERY_PICKUP,
		/// for example, gives the resource id ORDERSERVICETYPE_NAME_DELIVERY_PICKUP.
		/// </summary>
		private OrderServiceType(string __value)
		{
			this.__value = __value;
			__nameResId = "ORDERSERVICETYPE_NAME_" + __value;
		}

		public static OrderServiceType Parse(string value)
		{
			switch (value)
			{
				case "COMMON": return COMMON;
				case "DELIVERY_BY_COURIER": return DELIVERY_BY_COURIER;
				case "DELIVERY_PICKUP": return DELIVERY_PICKUP;
			}
			// Any other string, including null or a code in different letter case, reaches this
			// line and throws ArgumentException.
			throw new ArgumentException("Undefined enum constant:" + value);
		}

		public static OrderServiceType[] VALUES
		{
			// Builds a new array on each call, so a caller that changes it does not affect later
			// calls.
			get { return new[]{COMMON,DELIVERY_BY_COURIER,DELIVERY_PICKUP}; }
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
