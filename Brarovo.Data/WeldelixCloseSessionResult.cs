/*
 * Holds the result of closing a session. The operation time, transaction number and common task
 * fields go to WeldelixOperationTaskResult, and only the shift number is added here.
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
	[Brarovo.Framework.Data.DataClass("WeldelixCloseSessionResult")]
	public class WeldelixCloseSessionResult : WeldelixOperationTaskResult
	{
		/// <summary>
		/// Shift number; as an int it reads 0 when the protected constructor is used and nothing
		/// sets it afterwards.
		/// </summary>
		private System.Int32 shiftId;

	    protected WeldelixCloseSessionResult()
	    {
	    }

	    /// <summary>
	    /// Every argument except shiftId is passed unchanged to the base constructor.
	    /// </summary>
	    public WeldelixCloseSessionResult(System.Nullable<System.Guid> agentId, long localTime, System.String name, System.Nullable<System.Guid> taskId, System.Boolean success, System.String message, System.Boolean warnings, System.Nullable<System.Guid> deviceId, System.Int32 merchantId, System.Int32 locationId, System.String terminalId, System.String login, System.String operationTime, System.Int32 transactionId, System.Int32 shiftId) : base(agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId, terminalId, login, operationTime, transactionId)
	    {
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
