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
	/// Результат выпонения задачи WeldelixCardInfoTask (<see cref="Brarovo.Services.CardProcessing.CardInfoTask">CardInfoTask</see>)
	/// </summary></y:doc>
	[Brarovo.Framework.Data.DataClass("WeldelixCardInfoResult")]
	public class WeldelixCardInfoResult : WeldelixOperationTaskResult
	{
		
		/// <y:doc><summary>
		/// Дата активации карты
		/// </summary></y:doc>
		private System.String activationTime;
		
		/// <y:doc><summary>
		/// Срок действия карты
		/// </summary></y:doc>
		private System.String expirationTime;
		
		/// <y:doc><summary>
		/// Дата последнего использования
		/// </summary></y:doc>
		private System.String lastUsedTime;
		
		/// <y:doc><summary>
		/// Статус карты
		/// </summary></y:doc>
		private System.Int32 status;
		
		/// <y:doc><summary>
		/// Доступный баланс бонусного рублевого счета
		/// </summary></y:doc>
		private System.Nullable<decimal> balance;
		
		/// <y:doc><summary>
		/// Полный баланс бонусного рублевого счета
		/// </summary></y:doc>
		private System.Nullable<decimal> totalBalance;
		
		/// <y:doc><summary>
		/// Бонусная накопительная сумма
		/// </summary></y:doc>
		private System.Nullable<decimal> totalPayment;
		
		/// <y:doc><summary>
		/// Текущий процент начисления бонусов
		/// </summary></y:doc>
		private System.Nullable<decimal> bonusPercent;

	    /// <summary>
	    /// Parameterless constructor for the data framework to create the instance before it fills
	    /// the fields; it leaves every field at its default.
	    /// </summary>
	    protected WeldelixCardInfoResult()
	    {
	    }

	    /// <summary>
	    /// Passes the shared fields to the base result first, then stores the card fields; nothing
	    /// is checked, so nulls and any status number are kept as given.
	    /// </summary>
	    public WeldelixCardInfoResult(System.Nullable<System.Guid> agentId, long localTime, System.String name, System.Nullable<System.Guid> taskId, System.Boolean success, System.String message, System.Boolean warnings, System.Nullable<System.Guid> deviceId, System.Int32 merchantId, System.Int32 locationId, System.String terminalId, System.String login, System.String operationTime, System.Int32 transactionId, System.String activationTime, System.String expirationTime, System.String lastUsedTime, System.Int32 status, System.Nullable<decimal> balance, System.Nullable<decimal> totalBalance, System.Nullable<decimal> totalPayment, System.Nullable<decimal> bonusPercent) : base(agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId, terminalId, login, operationTime, transactionId)
	    {
	        // The three times are stored as strings exactly as received; no format is enforced
	        // here.
	        this.activationTime = activationTime;
	        this.expirationTime = expirationTime;
	        this.lastUsedTime = lastUsedTime;
	        // Status is a plain number, not a WeldelixCardStatus; map it to a constant by comparing
	        // with WeldelixCardStatus.Value, since Parse takes only the constant's name.
	        this.status = status;
	        // Balance and totalBalance are kept apart, so a caller showing what can be spent
	        // should read Balance, not TotalBalance.
	        this.balance = balance;
	        this.totalBalance = totalBalance;
	        this.totalPayment = totalPayment;
	        this.bonusPercent = bonusPercent;
	    }
        
	    /// <y:doc><summary>
		/// Дата активации карты
		/// </summary></y:doc>
		public System.String ActivationTime
		{
			get
			{
			    return this.activationTime;
			}
			set
			{
			    this.activationTime = value;
			}
		}
        
	    /// <y:doc><summary>
		/// Срок действия карты
		/// </summary></y:doc>
		public System.String ExpirationTime
		{
			get
			{
			    return this.expirationTime;
			}
			set
			{
			    this.expirationTime = value;
			}
		}
        
	    /// <y:doc><summary>
		/// Дата последнего использования
		/// </summary></y:doc>
		public System.String LastUsedTime
		{
			get
			{
			    return this.lastUsedTime;
			}
			set
			{
			    this.lastUsedTime = value;
			}
		}
        
	    /// <y:doc><summary>
		/// Статус карты
		/// </summary></y:doc>
		public System.Int32 Status
		{
			get
			{
			    return this.status;
			}
			set
			{
			    this.status = value;
			}
		}
        
	    /// <y:doc><summary>
		/// Доступный баланс бонусного рублевого счета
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
		/// Полный баланс бонусного рублевого счета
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
		/// Бонусная накопительная сумма
		/// </summary></y:doc>
		public System.Nullable<decimal> TotalPayment
		{
			get
			{
			    return this.totalPayment;
			}
			set
			{
			    this.totalPayment = value;
			}
		}
        
	    /// <y:doc><summary>
		/// Текущий процент начисления бонусов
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
	}
}
