/*
 * Server entity holding a report template string of a given type.
 */
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IStiReportTemplate : IServerEntity
	{
		StiReportType ReportType { get; }
		string Template { get; }
	}
}
