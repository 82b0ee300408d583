using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data {
	/// <summary>
	/// Условие фильтрации - равенство значения
	/// </summary>
	[DataClass("FilterSingleValueCriteria")]
	public class FilterSingleValueCriteria : FilterCriteria {
		/// <summary>
		/// Rows match when the field equals this value; null is allowed.
		/// </summary>
		private Object value;
		/// <summary>
		/// Значение
		/// </summary>
		public object Value { get { return value; } set { this.value = value; } }
		public FilterSingleValueCriteria() : base() { }
	}
}
