/*
 * Decides, on the server side of kitchen settings synchronization, whether a client's request can
 * be answered at once from its revision.
 */
using System;
using Brarovo.CashServer.Sync;

namespace Brarovo.CashServer.Services.Kitchen
{
	internal sealed partial class KitchenService
	{
		private sealed partial class MainCashKitchenService
		{
			private sealed class SettingsServerBehaviour : StateSynchronizationServer<RemoteKitchenSettings, KitchenSettingsRevision>.IServerBehaviour
			{
				public bool CanResponseImmediately(KitchenSettingsRevision clientRevision, KitchenSettingsRevision currentRevision)
				{
					if (clientRevision == null)
					{
						throw new ArgumentNullException(nameof(clientRevision));
					}

					if (currentRevision == null)
					{
						throw new ArgumentNullException(nameof(currentRevision));
					}

					// Answers immediately only when the client is strictly behind; an equal
					// revision returns false.
					return clientRevision.CompareTo(currentRevision) < 0;
				}
			}
		}
	}
}
