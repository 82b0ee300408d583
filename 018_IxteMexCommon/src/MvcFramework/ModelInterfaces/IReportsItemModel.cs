/*
 * Two small contracts: one exposes a category's display text, the other one report.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IReportsItemCategoryModel
	{
		string Text { get; }
	}

	public interface IReportsItemReportModel
	{
		IReport Report { get; }
	}
}
