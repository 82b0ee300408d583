/*
 * Sends an updated list of delivery cancel causes to the updateDeliveryCancelCauses method of the
 * delivery remote service. The list of ByValue-wrapped causes goes as a single argument. The three
 * overloads return a call object, report completion to a parameterless callback, or return a Task
 * typed as Object.
 */
using System;
using Brarovo.Framework.ResponseProcessing;
using Brarovo.Framework.Data;
using System.Collections.Generic;
using Brarovo.Framework.Security;
using Brarovo.Framework.Async;
using Brarovo.Framework.DependencyInjection.Attributes;
using Brarovo.Framework.Services.Remote;

namespace Brarovo.Data
{
	internal class DeliveryService : IDeliveryService 
	{
		internal DeliveryService()
		{
			updateDeliveryCancelCausesCaller = new RemoteMethodCaller("delivery", "updateDeliveryCancelCauses");
			updateDeliveryCancelCausesCaller.AddArg("causes", typeof(List<ByValue<DeliveryCancelCause>>));
		}
		public IServiceMethodCall<Object> UpdateDeliveryCancelCauses(List<ByValue<DeliveryCancelCause>> causes)
		{
			return updateDeliveryCancelCausesCaller.CreateCall<Object>(new object[] { causes });
		}
		/// <summary>
		/// resultHandler takes no arguments, so it only reports completion and receives no result
		/// value.
		/// </summary>
		public void UpdateDeliveryCancelCauses(List<ByValue<DeliveryCancelCause>> causes, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateDeliveryCancelCausesCaller.CallAsync(new object[] { causes }, resultHandler, errorHandler);
		}
		#region Async methods implementation
		public System.Threading.Tasks.Task<Object> UpdateDeliveryCancelCauses(
			List<ByValue<DeliveryCancelCause>> causes,
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			
			return updateDeliveryCancelCausesCaller.Call<Object>(new object[] { causes }, asyncState, requestTimeout);
		}
		#endregion
		private readonly RemoteMethodCaller updateDeliveryCancelCausesCaller;
	}
}
