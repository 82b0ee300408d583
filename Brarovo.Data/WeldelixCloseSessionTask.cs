/*
 * Task to close a session for a given shift number. The success flag, id, device id and terminal
 * settings go to WeldelixTask, and this class only adds the shift number.
 */
using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using ArgumentNullException = System.ArgumentNullException;
using ArgumentException = System.ArgumentException;
using InvalidOperationException = System.InvalidOperationException;

// ReSharper disable once CheckNamespace
namespace Brarovo.Data
{
	[Brarovo.Framework.Data.DataClass("WeldelixCloseSessionTask")]
	public class WeldelixCloseSessionTask : WeldelixTask
	{
		/// <summary>
		/// Stays 0 when the parameterless constructor is used and ShiftId is not set afterwards.
		/// </summary>
		private System.Int32 shiftId;

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public WeldelixCloseSessionTask()
		{
		}
		
	    /// <y:doc><summary>
		/// Конструктор, инициализирующий все содержащиеся в данном классе поля переданными значениями
		/// </summary></y:doc>
		public WeldelixCloseSessionTask(System.Boolean success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId, WeldelixTerminalSettings terminalSettings, System.Int32 shiftId) : base(success, id, deviceId, terminalSettings)
		{
			// Stored as given, with no range check.
			this.shiftId = shiftId;
		}
		
		public System.Int32 ShiftId
		{
			get
			{
			    return this.shiftId;
			}
			set
			{
			    this.shiftId = value;
			}
		}
	}
}
