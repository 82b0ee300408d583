using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using ArgumentNullException = System.ArgumentNullException;
using ArgumentException = System.ArgumentException;
using InvalidOperationException = System.InvalidOperationException;

// ReSharper disable once CheckNamespace
namespace Brarovo.Data
{
	/// <summary>
	/// Task asking for all operations between StartTime and EndTime, with no card filter.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("WeldelixOperationsReportTask")]
	public class WeldelixOperationsReportTask : WeldelixTask
	{
		
		/// <y:doc><summary>
		/// Время начала интервала, за который получить отчёт
		/// </summary></y:doc>
		private System.String startTime;
		
		/// <y:doc><summary>
		/// Время конца интервала, за который получить отчёт
		/// </summary></y:doc>
		private System.String endTime;

	    /// <summary>
	    /// RPC-only constructor; the interval stays null until set.
	    /// </summary>
	    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public WeldelixOperationsReportTask()
		{
		}
		
	    /// <y:doc><summary>
		/// Конструктор, инициализирующий все содержащиеся в данном классе поля переданными значениями
		/// </summary></y:doc>
		public WeldelixOperationsReportTask(System.Boolean success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId, WeldelixTerminalSettings terminalSettings, System.String startTime, System.String endTime) : base(success, id, deviceId, terminalSettings)
		{
			// Both bounds are strings stored as given; format and order are not checked here.
			this.startTime = startTime;
			this.endTime = endTime;
		}

		
		/// <y:doc><summary>
		/// Время начала интервала, за который получить отчёт
		/// </summary></y:doc>
		public System.String StartTime
		{
			get
			{
			    return this.startTime;
			}
			set
			{
			    this.startTime = value;
			}
		}
		
		/// <y:doc><summary>
		/// Время конца интервала, за который получить отчёт
		/// </summary></y:doc>
		public System.String EndTime
		{
			get
			{
			    return this.endTime;
			}
			set
			{
			    this.endTime = value;
			}
		}
	}
}
