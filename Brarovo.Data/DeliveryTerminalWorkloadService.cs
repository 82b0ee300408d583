/*
 * Fetches workload information for delivery terminals from the deliveryTerminalWorkloadService
 * remote service, either for one terminal or for a collection. The single form returns one
 * DeliveryTerminalWorkload, and the collection form returns a dictionary keyed by Guid. Both
 * follow the same three-overload pattern: a deferred call object, a callback pair, or a Task with
 * async state and an optional timeout.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.ResponseProcessing;
using Brarovo.Framework.Data;
using Brarovo.Framework.Security;
using Brarovo.Framework.Async;
using Brarovo.Framework.DependencyInjection.Attributes;
using Brarovo.Framework.Services.Remote;

namespace Brarovo.Data
{
	internal class DeliveryTerminalWorkloadService : IDeliveryTerminalWorkloadService 
	{
		/// <summary>
		/// Two callers are built, each with one argument. The single and collection forms use
		/// remote method names that differ only by the s in Terminals.
		/// </summary>
		internal DeliveryTerminalWorkloadService()
		{
			getDeliveryTerminalWorkloadCaller = new RemoteMethodCaller("deliveryTerminalWorkloadService", "getDeliveryTerminalWorkload");
			getDeliveryTerminalWorkloadCaller.AddArg("deliveryTerminal", typeof(DeliveryTerminal));
			getDeliveryTerminalsWorkloadCaller = new RemoteMethodCaller("deliveryTerminalWorkloadService", "getDeliveryTerminalsWorkload");
			getDeliveryTerminalsWorkloadCaller.AddArg("deliveryTerminals", typeof(ICollection<DeliveryTerminal>));
		}
		public IServiceMethodCall<DeliveryTerminalWorkload> GetDeliveryTerminalWorkload(DeliveryTerminal deliveryTerminal)
		{
			return getDeliveryTerminalWorkloadCaller.CreateCall<DeliveryTerminalWorkload>(new object[] { deliveryTerminal });
		}
		/// <summary>
		/// The whole collection travels as one argument in one remote call, instead of one call per
		/// terminal as repeated GetDeliveryTerminalWorkload calls would need.
		/// </summary>
		public IServiceMethodCall<Dictionary<Guid, DeliveryTerminalWorkload>> GetDeliveryTerminalsWorkload(ICollection<DeliveryTerminal> deliveryTerminals)
		{
			return getDeliveryTerminalsWorkloadCaller.CreateCall<Dictionary<Guid, DeliveryTerminalWorkload>>(new object[] { deliveryTerminals });
		}
		public void GetDeliveryTerminalWorkload(DeliveryTerminal deliveryTerminal, AsyncErrorHandler errorHandler, Action<DeliveryTerminalWorkload> resultHandler)
		{
			getDeliveryTerminalWorkloadCaller.CallAsync(new object[] { deliveryTerminal }, resultHandler, errorHandler);
		}
		/// <summary>
		/// The callback receives the whole dictionary in a single result.
		/// </summary>
		public void GetDeliveryTerminalsWorkload(ICollection<DeliveryTerminal> deliveryTerminals, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, DeliveryTerminalWorkload>> resultHandler)
		{
			getDeliveryTerminalsWorkloadCaller.CallAsync(new object[] { deliveryTerminals }, resultHandler, errorHandler);
		}
		#region Async methods implementation
		public System.Threading.Tasks.Task<DeliveryTerminalWorkload> GetDeliveryTerminalWorkload(
			DeliveryTerminal deliveryTerminal,
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			
			return getDeliveryTerminalWorkloadCaller.Call<DeliveryTerminalWorkload>(new object[] { deliveryTerminal }, asyncState, requestTimeout);
		}
		public System.Threading.Tasks.Task<Dictionary<Guid, DeliveryTerminalWorkload>> GetDeliveryTerminalsWorkload(
			ICollection<DeliveryTerminal> deliveryTerminals,
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			
			return getDeliveryTerminalsWorkloadCaller.Call<Dictionary<Guid, DeliveryTerminalWorkload>>(new object[] { deliveryTerminals }, asyncState, requestTimeout);
		}
		#endregion
		/// <summary>
		/// Readonly and assigned only in the constructor; each is shared by the overloads of its
		/// method.
		/// </summary>
		private readonly RemoteMethodCaller getDeliveryTerminalWorkloadCaller;
		private readonly RemoteMethodCaller getDeliveryTerminalsWorkloadCaller;
	}
}
