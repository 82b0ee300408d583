namespace Brarovo.CashServer.Services.Data.Reports {
	///<summary>
	///Enumeration of different modes of number report parameter
	///</summary>
	public enum NumberReportParameterKind {
		///<summary>
		///IntegerNumberKind
		///</summary>
		Integer = 0,
		///<summary>
		///AmountNumberKind
		///</summary>
		Amount,
		///<summary>
		///MoneyNumberKind
		///</summary>
		Money,
	}
}
