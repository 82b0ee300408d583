using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data {
	/// <summary>
	/// Диапазон значений с условием фильтрации
	/// </summary>
	[DataClass("FilterRangeCriteria")]
	public class FilterRangeCriteria : FilterCriteria {
		/// <summary>
		/// Either bound may be null, and nothing here checks that From is not greater than To.
		/// </summary>
		private IComparable from;
		private IComparable to;
		[HasDefaultValue]
		private bool? includeLow = true;
		[HasDefaultValue]
		private bool? includeHigh = false;

		protected FilterRangeCriteria() { }
		
		public FilterRangeCriteria(IComparable from, IComparable to) {
			this.from = from;
			this.to = to;
		}

		/// <summary>
		/// Начальное значение
		/// </summary>
		public IComparable From { get { return from; } set { from = value; } }

		/// <summary>
		/// Конечное значение
		/// </summary>
		public IComparable To { get { return to; } set { to = value; } }

		/// <summary>
		/// Включать ли начальное значение
		/// </summary>
		public bool? IncludeLow { get { return includeLow; } set { includeLow = value; } }

		/// <summary>
		/// Включать ли конечное значение
		/// </summary>
		public bool? IncludeHigh { get { return includeHigh; } set { includeHigh = value; } }

	}
}
