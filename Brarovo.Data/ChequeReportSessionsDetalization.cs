namespace Brarovo.Data
{
	using Brarovo.Framework.Data;

	[DataClass("ChequeReportSessionsDetalization")]
	public partial class ChequeReportSessionsDetalization : ChequeReportDetalizationType {

		/// <summary> Этот конструктор существует только для нужд RPC-инфраструктуры.	Не использовать его в другом коде. </summary>
		public ChequeReportSessionsDetalization()
			: base() {
		}
		}
}
