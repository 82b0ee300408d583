namespace Brarovo.Data
{
	using System;

	using Brarovo.Framework.Data;
	using Brarovo.Common;

	/// <summary>
	/// Строка в сводном отчете по контрагентам
	/// </summary>
	[DataClass("CounteragentSummaryReportRow")]
	public partial class CounteragentSummaryReportRow : ReportRow {

		/// <summary> Этот конструктор существует только для нужд RPC-инфраструктуры.	Не использовать его в другом коде. </summary>
		protected CounteragentSummaryReportRow()
			: base() {
		}
		
		/// <summary>
		/// The base receives all arguments except isTotal, which marks summary rows separately from
		/// the row type.
		/// </summary>
		public CounteragentSummaryReportRow(
			Guid id,
			int level,
			int aligment,
			ReportRowType type,
			bool weekSeparator,
			bool monthSeparator,
			RowAnchor anchor,
			Divider divider,
			bool isTotal
			)
			: base(
				id,
				level,
				aligment,
				type,
				weekSeparator,
				monthSeparator,
				anchor,
				divider
			) {
			// IsTotal is independent of the ReportRowType passed to the base, so both may need to
			// agree when rows are built.
			this.isTotal = isTotal;
		}

		/// <summary> Первичный конструктор. Использовать только для последующего заполнения полей. </summary>
		public CounteragentSummaryReportRow( Guid id)
			: base( id) {
		}

		#region Fields access


		private bool isTotal;

		public bool IsTotal {
			get { return isTotal; }
			set { isTotal = value; }
		}

		#endregion

	}
}
