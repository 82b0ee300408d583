/*
 * Report entry in the close list, carrying the report plus settable checked, enabled and corrupted
 * flags.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession
{
	public interface IReportCloseInfoModel : IReportBaseCloseInfoModel
	{
		IReport Report { get; }
		bool IsChecked { get; set; }
		bool IsEnabled { get; set; }
		bool IsCorrupted { get; set; }
	}
}
