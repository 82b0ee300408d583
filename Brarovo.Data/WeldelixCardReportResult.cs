/*
 * Holds the outcome of a card report. The report-wide fields (agent, task, device, merchant,
 * location, terminal, login, start and end time) go to WeldelixReportTaskResult through the
 * constructor. This class adds only the list of WeldelixCardReportItem rows, which is created
 * empty with the object and never replaced, so callers fill it by adding to Report after
 * construction.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using ArgumentNullException = System.ArgumentNullException;
using ArgumentException = System.ArgumentException;
using InvalidOperationException = System.InvalidOperationException;

// ReSharper disable once CheckNamespace
namespace Brarovo.Data
{
	/// <y:doc><summary>
	/// Результат выпонения задачи WeldelixCardReportTask (<see cref="Brarovo.Services.CardProcessing.CardReportTask">CardReportTask</see>)
	/// </summary></y:doc>
	[Brarovo.Framework.Data.DataClass("WeldelixCardReportResult")]
	public class WeldelixCardReportResult : WeldelixReportTaskResult
	{
		
		/// <y:doc><summary>
		/// Список операций по карте
		/// </summary></y:doc>
		[Brarovo.Framework.Data.NotNullField]
		[global::Brarovo.Framework.Data.HasDefaultValue]
		private readonly System.Collections.Generic.List<Brarovo.Data.WeldelixCardReportItem> report = new System.Collections.Generic.List<Brarovo.Data.WeldelixCardReportItem>();

	    /// <summary>
	    /// Protected parameterless constructor; the report list still starts empty from its field
	    /// initializer.
	    /// </summary>
	    protected WeldelixCardReportResult()
	    {
	    }

	    /// <summary>
	    /// Takes no report items: each argument goes unchanged to the base constructor, and rows
	    /// must be added through Report afterwards.
	    /// </summary>
	    public WeldelixCardReportResult(System.Nullable<System.Guid> agentId, long localTime, System.String name, System.Nullable<System.Guid> taskId, System.Boolean success, System.String message, System.Boolean warnings, System.Nullable<System.Guid> deviceId, System.Int32 merchantId, System.Int32 locationId, System.String terminalId, System.String login, System.String startTime, System.String endTime) : base(agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId, terminalId, login, startTime, endTime)
	    {
	    }
        
	    /// <y:doc><summary>
		/// Список операций по карте
		/// </summary></y:doc>
		public System.Collections.Generic.List<Brarovo.Data.WeldelixCardReportItem> Report
		{
			// Getter only over a readonly field, so each read returns the same list instance and
			// changes made through it stay in this result.
			get
			{
			    return this.report;
			}
		}
	}
}
