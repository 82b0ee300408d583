namespace Brarovo.Data
{
	using System;

	using Brarovo.Framework.Data;
	using Brarovo.Common;

	/// <summary>
	/// Колонка в сводном отчете по контрагентам
	/// </summary>
	[DataClass("CounteragentSummaryReportColumn")]
	public partial class CounteragentSummaryReportColumn : ReportColumn {

		/// <summary> Этот конструктор существует только для нужд RPC-инфраструктуры.	Не использовать его в другом коде. </summary>
		protected CounteragentSummaryReportColumn()
			: base() {
		}
		
		/// <summary>
		/// All parameters except the last are passed to ReportColumn; only the account is specific
		/// to this column type.
		/// </summary>
		public CounteragentSummaryReportColumn(
			Guid id,
			string name,
			ColumnType type,
			bool displayable,
			bool resizable,
			bool moveable,
			bool sortable,
			TextAligment aligment,
			string code,
			bool autoWidth,
			ReportColumnOrder sortOrder, int sortIndex, bool showHeader, Account account
			)
			: base(
				id,
				name,
				type,
				displayable,
				resizable,
				moveable,
				sortable,
				aligment,
				code,
				autoWidth,
				sortOrder,
				sortIndex,
				showHeader
			) {
			// The account ties this column to a specific ledger account; it may be null.
			this.account = account;
		}

		/// <summary> Первичный конструктор. Использовать только для последующего заполнения полей. </summary>
		public CounteragentSummaryReportColumn( Guid id)
			: base( id) {
		}

		#region Fields access


		private Account account;

		public Account Account {
			get { return account; }
			set { account = value; }
		}

		#endregion

	}
}
