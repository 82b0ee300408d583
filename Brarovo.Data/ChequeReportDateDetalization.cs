namespace Brarovo.Data
{
	using Brarovo.Framework.Data;

	[DataClass("ChequeReportDateDetalization")]
	public partial class ChequeReportDateDetalization : ChequeReportDetalizationType {

		/// <summary> Этот конструктор существует только для нужд RPC-инфраструктуры.	Не использовать его в другом коде. </summary>
		protected ChequeReportDateDetalization()
			: base() {
		}
		
		/// <summary>
		/// This constructor does not chain explicitly, so the base parameterless constructor runs
		/// implicitly before the field is set.
		/// </summary>
		public ChequeReportDateDetalization(DateDetalization dateDetalization)
			{
			this.dateDetalization = dateDetalization;
		}

		#region Fields access

		private DateDetalization dateDetalization;

		public DateDetalization DateDetalization {
			get { return dateDetalization; }
			set { dateDetalization = value; }
		}

		#endregion

	}
}
