/*
 * Defines a report entry that exposes the report it stands for.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IReportsItemReportModel
	{
		IReport Report { get; }
	}
}
