using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Параметры фильтрации опкрэ
	/// </summary>
	[DataClass("FilterCriteria")]
	public abstract class FilterCriteria { }
}
