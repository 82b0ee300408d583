/*
 * Wraps updateMapping on the "epitome" service, whose single argument is a
 * ByValue<EpitomeMapping>. The caller built in the constructor serves the call-object, callback
 * and Task overloads alike, and each of them passes the mapping as a one-element array.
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
	internal class EpitomeConfigurationService: IEpitomeConfigurationService
	{
		[NotNull] private readonly RemoteMethodCaller updateMappingCaller;

		internal EpitomeConfigurationService()
		{
			updateMappingCaller = new RemoteMethodCaller("epitome", "updateMapping");
			// The argument is registered as "mapping", with the same ByValue<EpitomeMapping> type
			// that all three overloads accept.
			updateMappingCaller.AddArg("mapping", typeof(ByValue<EpitomeMapping>));
		}

		public IServiceMethodCall<object> UpdateMapping(ByValue<EpitomeMapping> mapping)
		{
			return updateMappingCaller.CreateCall<object>(new object[] { mapping });
		}

		public void UpdateMapping(ByValue<EpitomeMapping> mapping, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateMappingCaller.CallAsync(new object[] { mapping }, resultHandler, errorHandler);
		}

		public Task<object> UpdateMapping(ByValue<EpitomeMapping> mapping, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateMappingCaller.Call<object>(new object[] { mapping }, asyncState, requestTimeout);
		}
	}
}
