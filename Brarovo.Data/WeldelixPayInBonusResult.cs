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
	/// Результат выпонения задачи WeldelixPayInBonusTask (<see cref="Brarovo.Services.CardProcessing.PayInBonusTask">PayInBonusTask</see>)
	/// </summary></y:doc>
	[Brarovo.Framework.Data.DataClass("WeldelixPayInBonusResult")]
	public class WeldelixPayInBonusResult : WeldelixOperationTaskResult
	{
		
		/// <y:doc><summary>
		/// Сумма операции
		/// </summary></y:doc>
		private System.Nullable<decimal> sum;
		
		/// <y:doc><summary>
		/// Доступный баланс бонусного рублевого счета на момент обработки запроса на перевод на бонусный счет полной стоимости (без учета частичного начисления бонусов)
		/// </summary></y:doc>
		private System.Nullable<decimal> balance;
		
		/// <y:doc><summary>
		/// Полный баланс бонусного рублевого счета на момент обработки запроса
		/// </summary></y:doc>
		private System.Nullable<decimal> totalBalance;
		
		/// <y:doc><summary>
		/// Процент начисления бонусов на момент совершения операции
		/// </summary></y:doc>
		private System.Nullable<decimal> bonusPercent;
		
		/// <y:doc><summary>
		/// Процент начисления бонусов до совершения операции (устарело, просьба использовать соответствующее поле задачи)
		/// </summary></y:doc>
		private System.Nullable<decimal> prevBonusPercent;
		
		/// <y:doc><summary>
		/// Сумма переведена на бонусный счет в бонусных рублях
		/// </summary></y:doc>
		private System.Nullable<decimal> bonus;

		/// <summary>
		/// Used by the data framework; all amounts start null.
		/// </summary>
		protected WeldelixPayInBonusResult()
	    {
	    }

	    /// <summary>
	    /// Stores the values as given; sum, balance, totalBalance, bonusPercent, prevBonusPercent
	    /// and bonus may each be null.
	    /// </summary>
	    public WeldelixPayInBonusResult(System.Nullable<System.Guid> agentId, long localTime, System.String name, System.Nullable<System.Guid> taskId, System.Boolean success, System.String message, System.Boolean warnings, System.Nullable<System.Guid> deviceId, System.Int32 merchantId, System.Int32 locationId, System.String terminalId, System.String login, System.String operationTime, System.Int32 transactionId, System.Nullable<decimal> sum, System.Nullable<decimal> balance, System.Nullable<decimal> totalBalance, System.Nullable<decimal> bonusPercent, System.Nullable<decimal> prevBonusPercent, System.Nullable<decimal> bonus) : base(agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId, terminalId, login, operationTime, transactionId)
	    {
	        this.sum = sum;
	        // Balance is taken before any partial bonus crediting, so it need not equal a later
	        // balance plus Bonus.
	        this.balance = balance;
	        this.totalBalance = totalBalance;
	        this.bonusPercent = bonusPercent;
	        // Kept for readers of older data; new code should read the previous percentage from
	        // the task.
	        this.prevBonusPercent = prevBonusPercent;
	        // Bonus is the amount actually credited in bonus rubles.
	        this.bonus = bonus;
	    }
        
	    /// <y:doc><summary>
		/// Сумма операции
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
        
	    /// <y:doc><summary>
		/// Доступный баланс бонусного рублевого счета на момент обработки запроса на перевод на бонусный счет полной стоимости (без учета частичного начисления бонусов)
		/// </summary></y:doc>
		public System.Nullable<decimal> Balance
		{
			get
			{
			    return this.balance;
			}
			set
			{
			    this.balance = value;
			}
		}
        
	    /// <y:doc><summary>
		/// Полный баланс бонусного рублевого счета на момент обработки запроса
		/// </summary></y:doc>
		public System.Nullable<decimal> TotalBalance
		{
			get
			{
			    return this.totalBalance;
			}
			set
			{
			    this.totalBalance = value;
			}
		}
        
	    /// <y:doc><summary>
		/// Процент начисления бонусов на момент совершения операции
		/// </summary></y:doc>
		public System.Nullable<decimal> BonusPercent
		{
			get
			{
			    return this.bonusPercent;
			}
			set
			{
			    this.bonusPercent = value;
			}
		}
        
	    /// <y:doc><summary>
		/// Процент начисления бонусов до совершения операции (устарело, просьба использовать соответствующее поле задачи)
		/// </summary></y:doc>
		public System.Nullable<decimal> PrevBonusPercent
		{
			get
			{
			    return this.prevBonusPercent;
			}
			set
			{
			    this.prevBonusPercent = value;
			}
		}
        
	    /// <y:doc><summary>
		/// Сумма переведена на бонусный счет в бонусных рублях
		/// </summary></y:doc>
		public System.Nullable<decimal> Bonus
		{
			get
			{
			    return this.bonus;
			}
			set
			{
			    this.bonus = value;
			}
		}
	}
}
