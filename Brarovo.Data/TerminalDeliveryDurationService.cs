/*
 * Asks the terminalDeliveryDurationService remote service for delivery durations, in minutes, of
 * delivery terminals. Two single-terminal methods, one for courier delivery and one for
 * self-service, return a nullable long, so null is a possible result distinct from zero. A third
 * method takes a collection of terminals and returns a dictionary of TerminalDeliveryDuration
 * keyed by Guid. Each remote method has one caller built in the constructor, and that caller is
 * shared by three overloads.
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
	internal class TerminalDeliveryDurationService : ITerminalDeliveryDurationService 
	{
		internal TerminalDeliveryDurationService()
		{
			// The courier and self-service callers register the same single deliveryTerminal
			// argument and differ only in the remote method name. Mixing up the two fields would
			// still compile but would fetch the other kind of duration.
			getCourierDeliveryDurationInMinutesCaller = new RemoteMethodCaller("terminalDeliveryDurationService", "getCourierDeliveryDurationInMinutes");
			getCourierDeliveryDurationInMinutesCaller.AddArg("deliveryTerminal", typeof(DeliveryTerminal));
			getDeliveryTerminalsDurationInMinutesCaller = new RemoteMethodCaller("terminalDeliveryDurationService", "getDeliveryTerminalsDurationInMinutes");
			getDeliveryTerminalsDurationInMinutesCaller.AddArg("deliveryTerminals", typeof(ICollection<DeliveryTerminal>));
			getSelfServiceDeliveryDurationInMinutesCaller = new RemoteMethodCaller("terminalDeliveryDurationService", "getSelfServiceDeliveryDurationInMinutes");
			getSelfServiceDeliveryDurationInMinutesCaller.AddArg("deliveryTerminal", typeof(DeliveryTerminal));
		}
		/// <summary>
		/// The result is System.Nullable&lt;long&gt;, so callers must handle null separately from
		/// 0.
		/// </summary>
		public IServiceMethodCall<System.Nullable<long>> GetCourierDeliveryDurationInMinutes(DeliveryTerminal deliveryTerminal)
		{
			return getCourierDeliveryDurationInMinutesCaller.CreateCall<System.Nullable<long>>(new object[] { deliveryTerminal });
		}
		/// <summary>
		/// Despite the InMinutes name, the values are TerminalDeliveryDuration objects, not plain
		/// numbers.
		/// </summary>
		public IServiceMethodCall<Dictionary<Guid, TerminalDeliveryDuration>> GetDeliveryTerminalsDurationInMinutes(ICollection<DeliveryTerminal> deliveryTerminals)
		{
			return getDeliveryTerminalsDurationInMinutesCaller.CreateCall<Dictionary<Guid, TerminalDeliveryDuration>>(new object[] { deliveryTerminals });
		}
		public IServiceMethodCall<System.Nullable<long>> GetSelfServiceDeliveryDurationInMinutes(DeliveryTerminal deliveryTerminal)
		{
			return getSelfServiceDeliveryDurationInMinutesCaller.CreateCall<System.Nullable<long>>(new object[] { deliveryTerminal });
		}
		/// <summary>
		/// The handlers are passed to CallAsync in result-then-error order, the reverse of this
		/// method's parameter list.
		/// </summary>
		public void GetCourierDeliveryDurationInMinutes(DeliveryTerminal deliveryTerminal, AsyncErrorHandler errorHandler, Action<System.Nullable<long>> resultHandler)
		{
			getCourierDeliveryDurationInMinutesCaller.CallAsync(new object[] { deliveryTerminal }, resultHandler, errorHandler);
		}
		public void GetDeliveryTerminalsDurationInMinutes(ICollection<DeliveryTerminal> deliveryTerminals, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, TerminalDeliveryDuration>> resultHandler)
		{
			getDeliveryTerminalsDurationInMinutesCaller.CallAsync(new object[] { deliveryTerminals }, resultHandler, errorHandler);
		}
		public void GetSelfServiceDeliveryDurationInMinutes(DeliveryTerminal deliveryTerminal, AsyncErrorHandler errorHandler, Action<System.Nullable<long>> resultHandler)
		{
			getSelfServiceDeliveryDurationInMinutesCaller.CallAsync(new object[] { deliveryTerminal }, resultHandler, errorHandler);
		}
		#region Async methods implementation
		/// <summary>
		/// Task form: asyncState and requestTimeout pass straight to Call, and an omitted timeout
		/// is sent as null.
		/// </summary>
		public System.Threading.Tasks.Task<System.Nullable<long>> GetCourierDeliveryDurationInMinutes(
			DeliveryTerminal deliveryTerminal,
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			
			return getCourierDeliveryDurationInMinutesCaller.Call<System.Nullable<long>>(new object[] { deliveryTerminal }, asyncState, requestTimeout);
		}
		public System.Threading.Tasks.Task<Dictionary<Guid, TerminalDeliveryDuration>> GetDeliveryTerminalsDurationInMinutes(
			ICollection<DeliveryTerminal> deliveryTerminals,
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			
			return getDeliveryTerminalsDurationInMinutesCaller.Call<Dictionary<Guid, TerminalDeliveryDuration>>(new object[] { deliveryTerminals }, asyncState, requestTimeout);
		}
		public System.Threading.Tasks.Task<System.Nullable<long>> GetSelfServiceDeliveryDurationInMinutes(
			DeliveryTerminal deliveryTerminal,
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			
			return getSelfServiceDeliveryDurationInMinutesCaller.Call<System.Nullable<long>>(new object[] { deliveryTerminal }, asyncState, requestTimeout);
		}
		#endregion
		/// <summary>
		/// All three callers are readonly and set only in the constructor.
		/// </summary>
		private readonly RemoteMethodCaller getCourierDeliveryDurationInMinutesCaller;
		private readonly RemoteMethodCaller getDeliveryTerminalsDurationInMinutesCaller;
		private readonly RemoteMethodCaller getSelfServiceDeliveryDurationInMinutesCaller;
	}
}
