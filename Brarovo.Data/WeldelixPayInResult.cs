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
	/// Результат выпонения задачи WeldelixPayInTask (<see cref="Brarovo.Services.CardProcessing.PayInTask">PayInTask</see>)
	/// </summary></y:doc>
	[Brarovo.Framework.Data.DataClass("WeldelixPayInResult")]
	public class WeldelixPayInResult : WeldelixOperationTaskResult
	{
		
		/// <y:doc><summary>
		/// Сумма операции
		/// </summary></y:doc>
		private System.Nullable<decimal> sum;
		
		/// <y:doc><summary>
		/// Доступный баланс бонусного рублевого счета на момент обработки запроса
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
		/// Процент начисления бонусов до совершения операции
		/// </summary></y:doc>
		private System.Nullable<decimal> prevBonusPercent;

	    /// <summary>
	    /// Used by the data framework; all amounts start null.
	    /// </summary>
	    protected WeldelixPayInResult()
	    {
	    }

	    /// <summary>
	    /// Same fields as the bonus pay-in result except Bonus; values are stored without checks.
	    /// </summary>
	    public WeldelixPayInResult(System.Nullable<System.Guid> agentId, long localTime, System.String name, System.Nullable<System.Guid> taskId, System.Boolean success, System.String message, System.Boolean warnings, System.Nullable<System.Guid> deviceId, System.Int32 merchantId, System.Int32 locationId, System.String terminalId, System.String login, System.String operationTime, System.Int32 transactionId, System.Nullable<decimal> sum, System.Nullable<decimal> balance, System.Nullable<decimal> totalBalance, System.Nullable<decimal> bonusPercent, System.Nullable<decimal> prevBonusPercent) : base(agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId, terminalId, login, operationTime, transactionId)
	    {
	        this.sum = sum;
	        this.balance = balance;
	        this.totalBalance = totalBalance;
	        this.bonusPercent = bonusPercent;
	        this.prevBonusPercent = prevBonusPercent;
	    }
        
	    
		/// <summary>
		/// Amount of the pay-in operation; null when not reported.
		/// </summary>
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
		/// Доступный баланс бонусного рублевого счета на момент обработки запроса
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
        
	    
		/// <summary>
		/// Percentage before the operation, so it can be compared with BonusPercent after it.
		/// </summary>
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
	}
}
