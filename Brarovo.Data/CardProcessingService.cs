/*
 * Client stub for the updateMapping method of the "card_processing" service, whose single argument
 * is a ByValue<CardProcessingMapping>. One caller, built once in the constructor, backs the
 * call-object, callback and Task overloads, and each overload wraps the mapping in a one-element
 * argument array.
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
	internal class CardProcessingService: ICardProcessingService
	{
		[NotNull] private readonly RemoteMethodCaller updateMappingCaller;

		internal CardProcessingService()
		{
			updateMappingCaller = new RemoteMethodCaller("card_processing", "updateMapping");
			updateMappingCaller.AddArg("mapping", typeof(ByValue<CardProcessingMapping>));
		}

		public IServiceMethodCall<object> UpdateMapping(ByValue<CardProcessingMapping> mapping)
		{
			return updateMappingCaller.CreateCall<object>(new object[] { mapping });
		}

		public void UpdateMapping(ByValue<CardProcessingMapping> mapping, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// The result callback is a plain Action because the call's result type is object, and
			// it is passed to CallAsync ahead of the error handler.
			updateMappingCaller.CallAsync(new object[] { mapping }, resultHandler, errorHandler);
		}

		public Task<object> UpdateMapping(ByValue<CardProcessingMapping> mapping, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateMappingCaller.Call<object>(new object[] { mapping }, asyncState, requestTimeout);
		}
	}
}
