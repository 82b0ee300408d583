/*
 * Pulls kitchen settings from a remote kitchen service as the client side of a state
 * synchronization. GetInitialRevision builds the starting revision from the local
 * FrontCommonSettings singleton, and Method asks the remote service for settings newer than a
 * given client revision. HandleStateChange applies received settings to the owning
 * MainCashKitchenService through SetKitchenTimeModeInternal and returns the revision those
 * settings carry.
 */
using System;
using log4net;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.CashServer.Sync;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Utility;

namespace Brarovo.CashServer.Services.Kitchen
{
	internal partial class KitchenService
	{
		private sealed partial class MainCashKitchenService
		{
			private sealed class SettingsClientBehaviour : StateSynchronizationClient<IRemoteKitchenService, RemoteKitchenSettings, KitchenSettingsRevision>.IClientBehaviour
			{
				[NotNull] private readonly IFrontEntitiesManager frontEntitiesManager;
				[NotNull] private readonly MainCashKitchenService serviceInstance;

				public SettingsClientBehaviour([NotNull] IFrontEntitiesManager frontEntitiesManager, [NotNull] MainCashKitchenService serviceInstance)
				{
					// Only serviceInstance is checked here; frontEntitiesManager is first used
					// when GetInitialRevision runs.
					if (serviceInstance == null)
					{
						throw new ArgumentNullException(nameof(serviceInstance));
					}

					this.frontEntitiesManager = frontEntitiesManager;
					this.serviceInstance = serviceInstance;
				}

				[NotNull]
				public RemoteKitchenSettings Method([NotNull] IRemoteKitchenService service, [NotNull] RequestProperties requestProperties, [NotNull] KitchenSettingsRevision clientRevision)
				{
					return service.GetUpdatedSettings(clientRevision, requestProperties);
				}

				[NotNull]
				public KitchenSettingsRevision HandleStateChange([NotNull] IAgent server, [NotNull] RemoteKitchenSettings kitchenSettings, [NotNull] ILog log)
				{
					log.DebugFormat("Received new kitchen settings from {0} ({1})", server.Name, server.Id);
					// Passes the manual time peak flag together with the revision's modification
					// time and Guid, so the applied mode is tied to the received revision; the
					// last two arguments are passed as null.
					serviceInstance.SetKitchenTimeModeInternal(kitchenSettings.IsManualTimePeak, kitchenSettings.Revision.Modified, kitchenSettings.Revision.Guid, null, null);
					// The returned value is the revision taken from the received settings, not one
					// rebuilt from local state.
					return kitchenSettings.Revision;
				}

				[NotNull]
				public KitchenSettingsRevision GetInitialRevision()
				{
					return KitchenSettingsRevision.CreateFrom(frontEntitiesManager.GetSingleton<FrontCommonSettings>());
				}
			}
		}
	}
}
