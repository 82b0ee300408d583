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
	/// Task asking for the operations on one card between StartTime and EndTime; the result comes
	/// back as WeldelixCardReportResult.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("WeldelixCardReportTask")]
	public class WeldelixCardReportTask : WeldelixTask
	{
		
		/// <y:doc><summary>
		/// Номер карты, по которой получить отчёт
		/// </summary></y:doc>
		private System.String cardNumber;
		
		/// <y:doc><summary>
		/// Время начала интервала, за который получить отчёт
		/// </summary></y:doc>
		private System.String startTime;
		
		/// <y:doc><summary>
		/// Время конца интервала, за который получить отчёт
		/// </summary></y:doc>
		private System.String endTime;

	    /// <summary>
	    /// RPC-only constructor; a task built this way has null card number and interval until the
	    /// setters are called.
	    /// </summary>
	    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public WeldelixCardReportTask()
		{
		}
		
	    /// <y:doc><summary>
		/// Конструктор, инициализирующий все содержащиеся в данном классе поля переданными значениями
		/// </summary></y:doc>
		public WeldelixCardReportTask(System.Boolean success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId, WeldelixTerminalSettings terminalSettings, System.String cardNumber, System.String startTime, System.String endTime) : base(success, id, deviceId, terminalSettings)
		{
			// Card number and both interval bounds are strings stored as given; their format and
			// order are not checked here.
			this.cardNumber = cardNumber;
			this.startTime = startTime;
			this.endTime = endTime;
		}

		
		/// <y:doc><summary>
		/// Номер карты, по которой получить отчёт
		/// </summary></y:doc>
		public System.String CardNumber
		{
			get
			{
			    return this.cardNumber;
			}
			set
			{
			    this.cardNumber = value;
			}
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
