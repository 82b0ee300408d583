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
		None,
		// The names 005's reports give their requirements. A report of the register's open session
		// shares CafeSessionIsOpen's value, which the front checks before showing it; the report
		// header (005 Report) prints that session for CashSession and LastCashSession, and the
		// period for None.
		CashSession = CafeSessionIsOpen,
		CurrentSession = CafeSessionIsOpen,
		CurrentCafeSession = CafeSessionIsOpen,
		CurrentCafeSessionRequired = CafeSessionIsOpen,
		CafeSession = CafeSessionIsOpen,
		RequiresCafeSession = CafeSessionIsOpen,
		Session = CafeSessionIsOpen,
		CashRegisters = CafeSessionIsOpen,
		RequiresCashRegister = CafeSessionIsOpen,
		// The register's last session.
		LastCashSession = 5,
		// Reports over a period, of the current user, or shown on pickup terminals too: no requirement.
		ReportTimed = None,
		TimedFromSessionStart = None,
		CurrentUser = None,
		IsAvailableInPickup = None
	}
}
