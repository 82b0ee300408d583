/*
 * Abstract filter criterion that carries a set of values; its include and exclude subclasses add
 * no members of their own.
 */
using Brarovo.Framework.Data;
using System.Collections.Generic;

namespace Brarovo.Data {
	/// <summary>
	/// Условие фильтрации - с совпадением с множеством
	/// </summary>
	[DataClass("FilterValuesSetCriteria")]
	public abstract class FilterValuesSetCriteria : FilterCriteria {
		/// <summary>
		/// Left null by the constructor, so a set must be assigned before Values is read.
		/// </summary>
		private HashSet<object> values;
		public HashSet<object> Values { get { return values; } set { values = value; } }
		protected FilterValuesSetCriteria() : base() {}
	}
}
