/*
 * Client stub for updateMapping on the "edelweiss" service, which takes one
 * ByValue<EdelweissMapping>. A single caller built in the constructor backs the call-object,
 * callback and Task overloads. Each overload sends the mapping as a one-element array and has an
 * object result.
 */
using System;
using System.Threading.Tasks;
using Brarovo;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using NodaTime;
using System.Reactive;

namespace Brarovo.Data
{
	internal class EdelweissConfigurationService: IEdelweissConfigurationService
	{
		[NotNull] private readonly RemoteMethodCaller updateMappingCaller;

		internal EdelweissConfigurationService()
		{
			updateMappingCaller = new RemoteMethodCaller("edelweiss", "updateMapping");
			updateMappingCaller.AddArg("mapping", typeof(ByValue<EdelweissMapping>));
		}

		public IServiceMethodCall<object> UpdateMapping(ByValue<EdelweissMapping> mapping)
		{
			return updateMappingCaller.CreateCall<object>(new object[] { mapping });
		}

		public void UpdateMapping(ByValue<EdelweissMapping> mapping, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateMappingCaller.CallAsync(new object[] { mapping }, resultHandler, errorHandler);
		}

		/// <summary>
		/// requestTimeout defaults to null and is forwarded with asyncState unchanged; the returned
		/// Task carries an object result.
		/// </summary>
		public Task<object> UpdateMapping(ByValue<EdelweissMapping> mapping, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateMappingCaller.Call<object>(new object[] { mapping }, asyncState, requestTimeout);
		}
	}
}
