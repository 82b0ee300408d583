using System;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using Brarovo.CashServer.Services.Data.Settings;

namespace Brarovo.CashServer.Services.Data.ReportSettings.Interfaces {
	///<summary>
	///Interface common settings with interval limits for reports
	///</summary>
	public interface IIntervalReportSettings: IReportSettings, ISettings {
		///<summary>
		///Gets or sets begin date
		///</summary>
		DateTime DateBegin { get; set; }

		///<summary>
		///Gets or sets end date
		///</summary>
		DateTime DateEnd { get; set; }
	}
}
