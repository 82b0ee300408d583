using Brarovo.CashServer.Services.RmsEntityRazorWrappers;

namespace Brarovo.CashServer.Services.Data.Reports {
	///<summary>
	///Front report interface
	///</summary>
	public interface IFrontReport: IServerEntity {
		///<summary>
		///Report properties
		///</summary>
		ReportProperties Properties { get; }
	}
}
