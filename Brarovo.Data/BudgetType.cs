namespace Brarovo.Data
{
	using System;

	using Brarovo.Common.Localization;
	using Brarovo.Framework.Data;

	/// <summary>
	/// Тип бюджета
	/// </summary>
	[EnumClass]
	[DataClass("BudgetType")]
	public partial class BudgetType : LocalizableName<BudgetType> {

		private readonly string       __value;
		private readonly string       __nameResId;

		/// <summary>
		/// Указание на локализованное имя перечисления
		/// </summary>
		public static readonly BudgetType PNL = new BudgetType( "PNL");
		/// <summary>
		/// Указание на локализованное имя перечисления
		/// </summary>
		public static readonly BudgetType MON = new BudgetType( "MON");

		/// <summary>
		/// The resource key is built from the raw value, so PNL yields BUDGETTYPE_NAME_PNL;
		/// renaming a value also changes its localization key.
		/// </summary>
		private BudgetType( string __value) {
			this.__value = __value;
			__nameResId = "BUDGETTYPE_NAME_" + __value;
		}

		/// <summary> Разобрать возвращаемое сервером значение в <see cref="BudgetType"/>. </summary>
		public static BudgetType Parse( string value) {
			// Matching is exact and case-sensitive; an unknown or null value throws
			// ArgumentException rather than returning null.
			switch ( value) {
				case "PNL": return PNL;
				case "MON": return MON;
				default: throw new ArgumentException( "Undefined enum constant:" + value);
			}
		}

		/// <summary> Возвращает все значения <see cref="BudgetType"/> в определенном порядке. </summary>
		public static BudgetType[] VALUES {
			get {
				// A new array is built on each call, so callers may modify it without affecting
				// the constants; the order here is the order exposed to callers.
				return new BudgetType[] { PNL, MON};
			}
		}

		public string _Value {
			get { return __value;}
		}

		public override string NameResId {
			get { return __nameResId; }
		}
	}
}
