using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data {
	/// <summary>
	/// Диапазон дат с условием фильтрации
	/// </summary>
	[DataClass("FilterDateRangeCriteria")]
	public class FilterDateRangeCriteria: FilterRangeCriteria {
		/// <summary>
		/// Holds the kind of period chosen; From and To carry the actual bounds.
		/// </summary>
		private DatePeriod periodType;

		protected FilterDateRangeCriteria() { }
		
		/// <summary>
		/// From and To go to the base range unchanged; its inclusive-low and exclusive-high
		/// defaults still apply.
		/// </summary>
		public FilterDateRangeCriteria(IComparable from, IComparable to, DatePeriod periodType) : base(from, to) {
			this.periodType = periodType;
		}

		/// <summary>
		/// Тип периода свой/nullной
		/// </summary>
		public DatePeriod PeriodType { get { return periodType; } set { periodType = value; } }
	}
}
