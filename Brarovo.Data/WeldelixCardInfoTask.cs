using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using ArgumentNullException = System.ArgumentNullException;
using ArgumentException = System.ArgumentException;
using InvalidOperationException = System.InvalidOperationException;

// ReSharper disable once CheckNamespace
namespace Brarovo.Data
{
	/// <y:doc><summary>
	/// Задача получения информации о скидочной карте
	/// </summary></y:doc>
	[Brarovo.Framework.Data.DataClass("WeldelixCardInfoTask")]
	public class WeldelixCardInfoTask : WeldelixTask
	{
		
		/// <y:doc><summary>
		/// Карта, по которой запрашивается информация
		/// </summary></y:doc>
		private Brarovo.Data.WeldelixCard card;

	    /// <summary>
	    /// Needed for RPC deserialization; calling it from code leaves Card null and the base
	    /// fields at their defaults.
	    /// </summary>
	    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public WeldelixCardInfoTask()
		{
		}
		
	    /// <y:doc><summary>
		/// Конструктор, инициализирующий все содержащиеся в данном классе поля переданными значениями
		/// </summary></y:doc>
		public WeldelixCardInfoTask(System.Boolean success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId, WeldelixTerminalSettings terminalSettings, Brarovo.Data.WeldelixCard card) : base(success, id, deviceId, terminalSettings)
		{
			// The card reference is stored as given, so later changes to that WeldelixCard object
			// are seen through this task.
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
