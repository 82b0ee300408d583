using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Условие фильтрации - есть совпадение с множеством
	/// </summary>
	[DataClass("FilterIncludeValuesCriteria")]
	public class FilterIncludeValuesCriteria : FilterValuesSetCriteria {
		/// <summary>
		/// Matches rows whose field value is in Values.
		/// </summary>
		public FilterIncludeValuesCriteria() { }
	}
}
