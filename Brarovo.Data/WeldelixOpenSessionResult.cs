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
	/// Holds the result of opening a session. It declares no fields, so all of its data lives in
	/// WeldelixOperationTaskResult, and only its type tells it apart from results such as the
	/// close-session one, which adds a shift number.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("WeldelixOpenSessionResult")]
	public class WeldelixOpenSessionResult : WeldelixOperationTaskResult
	{
        protected WeldelixOpenSessionResult()
		{
		}

		/// <summary>
		/// Passes every argument unchanged to the base constructor.
		/// </summary>
		public WeldelixOpenSessionResult(System.Nullable<System.Guid> agentId, long localTime, System.String name, System.Nullable<System.Guid> taskId, System.Boolean success, System.String message, System.Boolean warnings, System.Nullable<System.Guid> deviceId, System.Int32 merchantId, System.Int32 locationId, System.String terminalId, System.String login, System.String operationTime, System.Int32 transactionId) : base(agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId, terminalId, login, operationTime, transactionId)
		{
		}
	}
}
