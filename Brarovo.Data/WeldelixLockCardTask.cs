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
	/// Task that blocks the given card on the platform.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("WeldelixLockCardTask")]
	public class WeldelixLockCardTask : WeldelixTask
	{
		
		/// <y:doc><summary>
		/// Карта, по которой запрашивается информация
		/// </summary></y:doc>
		private Brarovo.Data.WeldelixCard card;

	    /// <summary>
	    /// RPC-only constructor; Card stays null until set.
	    /// </summary>
	    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public WeldelixLockCardTask()
		{
		}
		
	    /// <y:doc><summary>
		/// Конструктор, инициализирующий все содержащиеся в данном классе поля переданными значениями
		/// </summary></y:doc>
		public WeldelixLockCardTask(System.Boolean success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId, WeldelixTerminalSettings terminalSettings, Brarovo.Data.WeldelixCard card) : base(success, id, deviceId, terminalSettings)
		{
			// The card reference is stored as given, not copied.
			this.card = card;
		}

		/// <y:doc><summary>
		/// Карта, по которой запрашивается информация
		/// </summary></y:doc>
		public Brarovo.Data.WeldelixCard Card
		{
			get
			{
			    return this.card;
			}
			set
			{
			    this.card = value;
			}
		}
	}
}
