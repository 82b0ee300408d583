/*
 * Grouped report result: field names for row grouping, column grouping and aggregation, the data
 * rows as field-to-value maps, and a summary keyed by maps; every member starts null until set.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[DataClass("Report")]
	public class Report {
		private List<String> groupingRowFields;
		private List<String> groupingColFields;
		private List<String> aggregationFields;
		private List<Dictionary<String, Object>> data;
		/// <summary>
		/// Keys are Dictionary instances, which compare by reference, so a lookup finds an entry
		/// only with the very key object stored, not an equal copy.
		/// </summary>
		private Dictionary<Dictionary<String, Object>, Dictionary<String, Object>> summary;

		public List<String> GroupingRowFields {
			get { return groupingRowFields; }
			set { groupingRowFields = value; }
		}

		public List<String> GroupingColFields {
			get { return groupingColFields; }
			set { groupingColFields = value; }
		}

		public List<String> AggregationFields {
			get { return aggregationFields; }
			set { aggregationFields = value; }
		}

		public List<Dictionary<String, Object>> Data {
			get { return data; }
			set { data = value; }
		}

		public Dictionary<Dictionary<String, Object>, Dictionary<String, Object>> Summary {
			get { return summary; }
			set { summary = value; }
		}
	}
}
