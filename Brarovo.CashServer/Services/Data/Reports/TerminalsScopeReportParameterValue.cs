namespace Brarovo.CashServer.Services.Data.Reports {
	///<summary>
	///Enumeration of different predefined values of TerminalsScopeReportParameter
	///</summary>
	public enum TerminalsScopeReportParameterValue {
		///<summary>
		///AllTerminals
		///</summary>
		AllTerminals,
		///<summary>
		///CurrentTerminal
		///</summary>
		CurrentTerminal,
	}
}
