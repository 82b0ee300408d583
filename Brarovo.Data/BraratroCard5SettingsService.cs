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
	internal class BraratroCard5SettingsService: IBraratroCard5SettingsService
	{
		/// <summary>
		/// Single caller for the "braratroCard5Settings" service; the method name says it updates
		/// existing settings or creates them.
		/// </summary>
		[NotNull] private readonly RemoteMethodCaller updateOrCreateBraratroCard5SettingsCaller;

		internal BraratroCard5SettingsService()
		{
			updateOrCreateBraratroCard5SettingsCaller = new RemoteMethodCaller("braratroCard5Settings", "updateOrCreateBraratroCard5Settings");
			// The settings travel as ByValue<BraratroCard5Settings>, and the argument name repeats
			// the service name, matching what is registered here.
			updateOrCreateBraratroCard5SettingsCaller.AddArg("braratroCard5Settings", typeof(ByValue<BraratroCard5Settings>));
		}

		public IServiceMethodCall<object> UpdateOrCreateBraratroCard5Settings(ByValue<BraratroCard5Settings> braratroCard5Settings)
		{
			return updateOrCreateBraratroCard5SettingsCaller.CreateCall<object>(new object[] { braratroCard5Settings });
		}

		public void UpdateOrCreateBraratroCard5Settings(ByValue<BraratroCard5Settings> braratroCard5Settings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateOrCreateBraratroCard5SettingsCaller.CallAsync(new object[] { braratroCard5Settings }, resultHandler, errorHandler);
		}

		public Task<object> UpdateOrCreateBraratroCard5Settings(ByValue<BraratroCard5Settings> braratroCard5Settings, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return updateOrCreateBraratroCard5SettingsCaller.Call<object>(new object[] { braratroCard5Settings }, asyncState, requestTimeout);
		}
	}
}
