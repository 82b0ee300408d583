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
	/// Результат выпонения задачи WeldelixConfirmAuthorizationTask (<see cref="Brarovo.Services.CardProcessing.ConfirmAuthorizationTask">ConfirmAuthorizationTask</see>)
	/// </summary></y:doc>
	[Brarovo.Framework.Data.DataClass("WeldelixConfirmAuthorizationResult")]
	public class WeldelixConfirmAuthorizationResult : WeldelixOperationTaskResult
	{
		
		/// <y:doc><summary>
		/// Баланс рублевого бонусного счета до проведения транзакции
		/// </summary></y:doc>
		private System.Nullable<decimal> balance;
		
		/// <y:doc><summary>
		/// Сумма начисленных бонусов
		/// </summary></y:doc>
		private System.Nullable<decimal> bonus;
		
		/// <y:doc><summary>
		/// Номер транзакции начисления бонусов
		/// </summary></y:doc>
		private System.Int32 bonusId;

	    /// <summary>
	    /// Used by the data framework; bonusId starts at zero.
	    /// </summary>
	    protected WeldelixConfirmAuthorizationResult()
	    {
	    }

	    /// <summary>
	    /// Balance here is the value before the transaction; the balance after it is not carried by
	    /// this class.
	    /// </summary>
	    public WeldelixConfirmAuthorizationResult(System.Nullable<System.Guid> agentId, long localTime, System.String name, System.Nullable<System.Guid> taskId, System.Boolean success, System.String message, System.Boolean warnings, System.Nullable<System.Guid> deviceId, System.Int32 merchantId, System.Int32 locationId, System.String terminalId, System.String login, System.String operationTime, System.Int32 transactionId, System.Nullable<decimal> balance, System.Nullable<decimal> bonus, System.Int32 bonusId) : base(agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId, terminalId, login, operationTime, transactionId)
	    {
	        this.balance = balance;
	        this.bonus = bonus;
	        // Bonus crediting has its own transaction number, separate from TransactionId in the
	        // base result.
	        this.bonusId = bonusId;
	    }
        
	    /// <y:doc><summary>
		/// Баланс рублевого бонусного счета до проведения транзакции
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
		/// Сумма начисленных бонусов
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
        
	    /// <y:doc><summary>
		/// Номер транзакции начисления бонусов
		/// </summary></y:doc>
		public System.Int32 BonusId
		{
			get
			{
			    return this.bonusId;
			}
			set
			{
			    this.bonusId = value;
			}
		}
	}
}
