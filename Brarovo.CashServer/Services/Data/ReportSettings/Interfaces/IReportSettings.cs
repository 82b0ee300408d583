using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using Brarovo.CashServer.Services.Data.Settings;

namespace Brarovo.CashServer.Services.Data.ReportSettings.Interfaces {
	///<summary>
	///Interface of report settings
	///</summary>
	public interface IReportSettings : ISettings {
		///<summary>
		///Convertation to template report settings
		///</summary>
		///<remarks>
		///Each report must by convert settings to universal template settings
		///</remarks>
		ReportTemplateSettings ConvertToReportTemplateSettings(WrapContext context);
	}
}
