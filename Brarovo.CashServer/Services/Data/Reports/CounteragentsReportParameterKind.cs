namespace Brarovo.CashServer.Services.Data.Reports {
	///<summary>
	///Enumeration of different modes of counteragents report parameter
	///</summary>
	public enum CounteragentsReportParameterKind {
		///<summary>
		///EmployeesCounteragentsKind
		///</summary>
		Employee,
		///<summary>
		///ClientsCounteragentsKind
		///</summary>
		Client,
		///<summary>
		///SuppliersCounteragentsKind
		///</summary>
		Supplier,
	}
}
