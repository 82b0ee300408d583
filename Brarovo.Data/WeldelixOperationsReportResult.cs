/*
 * Holds the outcome of an operations report. The report-wide fields go to
 * WeldelixReportTaskResult, and this class adds a list of WeldelixOperationsReportItem rows, each
 * carrying a card number and card type. Its shape matches the card report result except for the
 * item type, and as there the list starts empty and is filled by adding to Report.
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
	/// Результат выпонения задачи WeldelixOperationsReportTask (<see cref="Brarovo.Services.CardProcessing.OperationsReportTask">OperationsReportTask</see>)
	/// </summary></y:doc>
	[Brarovo.Framework.Data.DataClass("WeldelixOperationsReportResult")]
	public class WeldelixOperationsReportResult : WeldelixReportTaskResult
	{
		
		/// <y:doc><summary>
		/// Список операций за смену
		/// </summary></y:doc>
		[Brarovo.Framework.Data.NotNullField]
		[global::Brarovo.Framework.Data.HasDefaultValue]
		private readonly System.Collections.Generic.List<Brarovo.Data.WeldelixOperationsReportItem> report = new System.Collections.Generic.List<Brarovo.Data.WeldelixOperationsReportItem>();

		/// <summary>
		/// Protected parameterless constructor; the list is still created by its field initializer.
		/// </summary>
		protected WeldelixOperationsReportResult()
	    {
	    }

	    /// <summary>
	    /// Takes no items: every argument goes unchanged to the base constructor, and rows must be
	    /// added to Report after construction.
	    /// </summary>
	    public WeldelixOperationsReportResult(System.Nullable<System.Guid> agentId, long localTime, System.String name, System.Nullable<System.Guid> taskId, System.Boolean success, System.String message, System.Boolean warnings, System.Nullable<System.Guid> deviceId, System.Int32 merchantId, System.Int32 locationId, System.String terminalId, System.String login, System.String startTime, System.String endTime) : base(agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId, terminalId, login, startTime, endTime)
	    {
	    }
        
	    /// <y:doc><summary>
		/// Список операций за смену
		/// </summary></y:doc>
		public System.Collections.Generic.List<Brarovo.Data.WeldelixOperationsReportItem> Report
		{
			// No setter and a readonly field, so each read returns the one list made with the
			// object, and additions through it stay in this result.
			get
			{
			    return this.report;
			}
		}
	}
}
