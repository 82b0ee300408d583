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
	/// Задача перевода суммы или ее части на бонусный счет
	/// </summary></y:doc>
	[Brarovo.Framework.Data.DataClass("WeldelixPayInBonusTask")]
	public class WeldelixPayInBonusTask : WeldelixTask
	{
		
		/// <y:doc><summary>
		/// Карта, по которой запрашивается информация
		/// </summary></y:doc>
		private Brarovo.Data.WeldelixCard card;
		
		/// <y:doc><summary>
		/// Сумма начисления
		/// </summary></y:doc>
		private System.Nullable<decimal> sum;

        /// <summary>
        /// RPC-only constructor; card and sum stay null until set.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public WeldelixPayInBonusTask()
		{
		}
		
	    /// <y:doc><summary>
		/// Конструктор, инициализирующий все содержащиеся в данном классе поля переданными значениями
		/// </summary></y:doc>
		public WeldelixPayInBonusTask(System.Boolean success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId, WeldelixTerminalSettings terminalSettings, Brarovo.Data.WeldelixCard card, System.Nullable<decimal> sum) : base(success, id, deviceId, terminalSettings)
		{
			// The card reference is stored as given, not copied.
			this.card = card;
			// Nullable sum; null is stored as null, not as zero.
			this.sum = sum;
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
		
		/// <y:doc><summary>
		/// Сумма начисления
		/// </summary></y:doc>
		public System.Nullable<decimal> Sum
		{
			get
			{
			    return this.sum;
			}
			set
			{
			    this.sum = value;
			}
		}
	}
}
