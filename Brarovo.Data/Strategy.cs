/*
 * Defines the two courier distribution strategies, DEFAULT and OVERBOOKING, as shared instances.
 * Each carries a string value, an Id of 0 or 1 and a localization resource key.
 * LogisticsSettings.ExceedingStrategy holds one of them.
 */
using System;
using System.Data.Linq.Mapping;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data{
	/// <summary>
	///   Стратегия распределения заказов по курьерам.
	/// </summary>
	[DataClass("Strategy")]
	[EnumClass]
	public class Strategy : LocalizableName<Strategy> {

		private readonly int id;
		private readonly string __value;
		private readonly string __nameResId;

		private Strategy( string __value, int id ) {
			this.__value = __value;
			this.__nameResId = "STRATEGY_NAME_" + __value;
			this.id = id;
		}

		/// <summary>
		/// ExceedingStrategy in LogisticsSettings has no initializer, so it stays null, not
		/// DEFAULT, until assigned.
		/// </summary>
		public static readonly Strategy DEFAULT = new Strategy("DEFAULT", 0);

		public static readonly Strategy OVERBOOKING = new Strategy("OVERBOOKING", 1);

		public static Strategy Parse(string value) {
			switch(value) {
			case "DEFAULT": return DEFAULT;
			case "OVERBOOKING": return OVERBOOKING;
			default: throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>
		/// Returns a new array on each call, in Id order.
		/// </summary>
		public static Strategy[] VALUES{ 
			get { return new Strategy[]{ DEFAULT, OVERBOOKING }; }
		}

		public string _Value {
			get { return __value; }
		}

		public override string NameResId {
			get { return __nameResId; }
		}

		public int Id {
			get { return id; }
		}
	}
}
