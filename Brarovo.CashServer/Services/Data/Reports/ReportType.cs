namespace Brarovo.CashServer.Services.Data.Reports {
	///<summary>
	///Enumeration of report types
	///</summary>
	public enum ReportType {
		///<summary>
		///Regular
		///</summary>
		Regular,
		///<summary>
		///X report
		///</summary>
		XReport,
		///<summary>
		///Shifts report (aka full cafe report)
		///</summary>
		CafeSessionFullReport,
	}
}
