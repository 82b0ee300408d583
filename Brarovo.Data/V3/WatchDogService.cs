// ReSharper disable RedundantUsingDirective
using System;
using System.Security;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading.Tasks;
using System.Xml.Serialization;

using Brarovo.Framework.Attributes;
using Brarovo.Framework.Attributes.Serialization;
using Brarovo.Framework.Common.Types;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.RemoteServices;

namespace Brarovo.Data.V3
{
	/// <summary>
	/// Implements IWatchDogService by sending a CheckResult to the WatchDogService notify method
	/// through one RemoteMethodCaller shared by all three overloads.
	/// </summary>
	internal class WatchDogService : IWatchDogService
	{
		private readonly RemoteMethodCaller notifyCaller;

		internal WatchDogService()
		{
			notifyCaller = new RemoteMethodCaller("WatchDogService", "notify");
			// This is the only registered argument, and each overload wraps checkResult alone in a
			// one-element array to match it.
			notifyCaller.AddArg("checkResult", typeof(CheckResult));
		}

		public IServiceMethodCall<object> Notify(CheckResult checkResult)
		{
			return notifyCaller.CreateCall<object>(new object[]{checkResult});
		}

		public void Notify(CheckResult checkResult, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// Uses the non-generic CallAsync, so the plain Action resultHandler receives no value
			// on success.
			notifyCaller.CallAsync(new object[]{checkResult}, resultHandler, errorHandler);
		}

		public Task<object> Notify(CheckResult checkResult, object asyncState, TimeSpan? requestTimeout = null)
		{
			// The result is typed as object, as in the CreateCall overload.
			return notifyCaller.Call<object>(new object[]{checkResult}, asyncState, requestTimeout);
		}
	}
}
