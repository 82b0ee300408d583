/*
 * Task to open a session. It adds nothing to WeldelixTask, so the success flag, id, device id and
 * terminal settings are all it carries; unlike the close-session task, it has no shift number.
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
	[Brarovo.Framework.Data.DataClass("WeldelixOpenSessionTask")]
	public class WeldelixOpenSessionTask : WeldelixTask
	{
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public WeldelixOpenSessionTask()
		{
		}
		
	    /// <y:doc><summary>
		/// Конструктор, инициализирующий все содержащиеся в данном классе поля переданными значениями
		/// </summary></y:doc>
		public WeldelixOpenSessionTask(System.Boolean success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId, WeldelixTerminalSettings terminalSettings) : base(success, id, deviceId, terminalSettings)
		{
		}
	}
}
