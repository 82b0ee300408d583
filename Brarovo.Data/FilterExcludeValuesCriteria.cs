using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Условие фильтрации - нет совпадения с множеством
	/// </summary>
	[DataClass("FilterExcludeValuesCriteria")]
	public class FilterExcludeValuesCriteria : FilterValuesSetCriteria {
		/// <summary>
		/// Matches rows whose field value is not in Values.
		/// </summary>
		public FilterExcludeValuesCriteria(){}
	}
}
