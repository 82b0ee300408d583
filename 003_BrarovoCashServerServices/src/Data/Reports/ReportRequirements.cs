namespace Brarovo.CashServer.Services.Data.Reports {
	///<summary>
	///Report requirements enumeration
	///</summary>
	public enum ReportRequirements {
		///<summary>
		///Requires server interface
		///</summary>
		RequiresServer = 0,
		///<summary>
		///RequireOrders
		///</summary>
		RequiresOrders,
		///<summary>
		///RequireEvents
		///</summary>
		RequiresEvents,
		CafeSessionIsOpen,
		///<summary>
		///No requirement
		///</summary>
		None
	}
}
