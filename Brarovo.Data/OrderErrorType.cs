/*
 * Lists the per-order error kinds as an enum-like class of four shared instances. Each instance
 * carries a string value, a numeric Id and a localization resource key. Parse turns the exact
 * string back into the instance, and VALUES returns the instances in Id order.
 */
using System;
using System.Data.Linq.Mapping;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data{
	/// <summary>
	///   Тип ошибки результата по заказа выполнения операции
	/// </summary>
	[DataClass("OrderErrorType")]
	[EnumClass]
	public class OrderErrorType : LocalizableName<OrderErrorType> {

		private readonly int id;
		private readonly string __value;
		private readonly string __nameResId;

		/// <summary>
		/// The resource key is the prefix plus the value, e.g. "ABOVE_WEIGHT" gives
		/// "ORDERERRORTYPE_NAME_ABOVE_WEIGHT".
		/// </summary>
		private OrderErrorType( string __value, int id ) {
			this.__value = __value;
			this.__nameResId = "ORDERERRORTYPE_NAME_" + __value;
			this.id = id;
		}

		/// <summary>
		/// Ids here start at 1, unlike RequestErrorType and Strategy, which start at 0.
		/// CANNOT_GEOCODING also exists in RequestErrorType, with Id 4, as a separate instance of a
		/// different type.
		/// </summary>
		public static readonly OrderErrorType CANNOT_GEOCODING = new OrderErrorType("CANNOT_GEOCODING", 1);

		public static readonly OrderErrorType CANNOT_DISTRIBUTE = new OrderErrorType("CANNOT_DISTRIBUTE", 2);

		public static readonly OrderErrorType ABOVE_WEIGHT = new OrderErrorType("ABOVE_WEIGHT", 3);

		public static readonly OrderErrorType TIME_EXCEEDED = new OrderErrorType("TIME_EXCEEDED", 4);

		public static OrderErrorType Parse(string value) {
			switch(value) {
			case "CANNOT_GEOCODING": return CANNOT_GEOCODING;
			case "CANNOT_DISTRIBUTE": return CANNOT_DISTRIBUTE;
			case "ABOVE_WEIGHT": return ABOVE_WEIGHT;
			case "TIME_EXCEEDED": return TIME_EXCEEDED;
			default: throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>
		/// Builds a new array on each call.
		/// </summary>
		public static OrderErrorType[] VALUES{ 
			get { return new OrderErrorType[]{ CANNOT_GEOCODING, CANNOT_DISTRIBUTE, ABOVE_WEIGHT, TIME_EXCEEDED }; }
		}

		public string _Value {
			get { return __value; }
		}

		public override string NameResId {
			get { return __nameResId; }
		}

		/// <summary>
		///   Идентификатор.
		/// </summary>
		public int Id {
			get { return id; }
		}
	}
}
