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
	/// Common base for results of operations that the platform records as a transaction.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("WeldelixOperationTaskResult")]
	public class WeldelixOperationTaskResult : WeldelixTaskResult
	{
		
		/// <y:doc><summary>
		/// Время проведения операции
		/// </summary></y:doc>
		private System.String operationTime;
		
		/// <y:doc><summary>
		/// Номер транзакции эквайринга
		/// </summary></y:doc>
		private System.Int32 transactionId;

	    /// <summary>
	    /// Used by the data framework; transactionId starts at zero.
	    /// </summary>
	    protected WeldelixOperationTaskResult()
	    {
	    }

	    /// <summary>
	    /// Shared fields go to WeldelixTaskResult; only operation time and transaction number are
	    /// added here.
	    /// </summary>
	    public WeldelixOperationTaskResult(System.Nullable<System.Guid> agentId, long localTime, System.String name, System.Nullable<System.Guid> taskId, System.Boolean success, System.String message, System.Boolean warnings, System.Nullable<System.Guid> deviceId, System.Int32 merchantId, System.Int32 locationId, System.String terminalId, System.String login, System.String operationTime, System.Int32 transactionId) : base(agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId, terminalId, login)
	    {
	        // Operation time is a string as received; no parsing is done here.
	        this.operationTime = operationTime;
	        this.transactionId = transactionId;
	    }
        
	    /// <y:doc><summary>
		/// Время проведения операции
		/// </summary></y:doc>
		public System.String OperationTime
		{
			get
			{
			    return this.operationTime;
			}
			set
			{
			    this.operationTime = value;
			}
		}
        
	    /// <y:doc><summary>
		/// Номер транзакции эквайринга
		/// </summary></y:doc>
		public System.Int32 TransactionId
		{
			get
			{
			    return this.transactionId;
			}
			set
			{
			    this.transactionId = value;
			}
		}
	}
}
