/*
 * Wraps the "hoist" service's updateMapping method, which takes one ByValue<HoistMapping>. The
 * constructor builds and registers the caller once. Each of the three overloads sends the mapping
 * in a one-element array, with object as the result type.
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
	internal class HoistConfigurationService: IHoistConfigurationService
	{
		[NotNull] private readonly RemoteMethodCaller updateMappingCaller;

		internal HoistConfigurationService()
		{
			updateMappingCaller = new RemoteMethodCaller("hoist", "updateMapping");
			updateMappingCaller.AddArg("mapping", typeof(ByValue<HoistMapping>));
		}

		public IServiceMethodCall<object> UpdateMapping(ByValue<HoistMapping> mapping)
		{
			return updateMappingCaller.CreateCall<object>(new object[] { mapping });
		}

		public void UpdateMapping(ByValue<HoistMapping> mapping, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// In the callback form the result handler is an Action because no typed value comes
			// back, and CallAsync takes it before the error handler.
			updateMappingCaller.CallAsync(new object[] { mapping }, resultHandler, errorHandler);
		}

		public Task<object> UpdateMapping(ByValue<HoistMapping> mapping, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateMappingCaller.Call<object>(new object[] { mapping }, asyncState, requestTimeout);
		}
	}
}
