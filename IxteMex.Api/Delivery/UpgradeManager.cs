/*
 * Migrates delivery-plugin data from an older layout into current storage. Revisions from an XML
 * state file in the data storage directory go into the exchange state storage, and a config file
 * under Plugins is copied to the config service's path. Each step returns early when there is
 * nothing to migrate. After import the state file is renamed to a .old name, so later runs no
 * longer find it under its original name.
 */
using System;
using System.IO;
using System.Linq;
using Brarovo.Framework.Xml;

namespace IxteMex.Api.Delivery
{
    internal sealed class UpgradeManager : IUpgrageManager
    {
        /// <summary>
        /// The exchange-state import runs before the config move; each step checks its own
        /// preconditions.
        /// </summary>
        public void UpgradePersitentDataIfNeed()
        {
            PopulateExchangeStateFromOldStorageIfNeed();
            MoveConfigFromOldPlaceToCashServerIfNeed();
        }

        private void MoveConfigFromOldPlaceToCashServerIfNeed()
        {
            const string oldLocation = "Plugins/deliveryPluginConfig.xml";
            if (!File.Exists(oldLocation))
            {
                return;
            }
            var newLocation = ServiceFactory.Instance.ConfigService.ConfigFilePath;
            if (File.Exists(newLocation))
            {
                return;
            }
            // The file is copied and then deleted, so a denied delete still leaves the config at
            // its new path; the move is logged in that case too.
            File.Copy(oldLocation, newLocation);
            try
            {
                File.Delete(oldLocation);
            }
            catch (UnauthorizedAccessException)
            {
                PluginContext.Log.Info($"There are no permissions to delete \"{oldLocation}\".");
            }
            PluginContext.Log.Info($"deliveryPluginConfig moved from {oldLocation} to {newLocation}.");
        }

        private void PopulateExchangeStateFromOldStorageIfNeed()
        {
            var stateFile = Path.Combine(
                ServiceFactory.Instance.ConfigService.DataStorageDirectoryPath,
                "ServerToPluginExchangeState.xml");
            OldStateStorage.ServerToPluginExchangeStateSerializable oldState;
            if (ObjectStateSaver.LoadObject(stateFile, out oldState) != LoadState.Success)
            {
                return;
            }
            var stateStorage = ServiceFactory.Instance.ExchangeStateStorage;
            stateStorage.SaveMaxKnowRevisions(oldState.MaxServerKnownOrdersSyncRevision, oldState.MaxKnownServerRevision);
            // ToDictionary throws on an Id that repeats across the four lists, after the max
            // revisions were already saved.
            var lastLocalConvertedRevisions = oldState.LastConvertedDeliveriesRevisions
                .Concat(oldState.LastConvertedOrdersRevisions)
                .Concat(oldState.LastConvertedCustomersRevisions)
                .Concat(oldState.LastConvertedStreetsRevisions)
                .ToDictionary(rd => rd.Id, rd => rd.Revision);
            stateStorage.SaveLastConvertedFrontRevisions(lastLocalConvertedRevisions);
            var serverEntitiesRecords =
                oldState.ServerEntitiesRevisions.ToDictionary(rd => rd.Id, rd => rd.Revision);
            stateStorage.AddOrUpdateServerEntitiesRevisions(serverEntitiesRecords);
            stateStorage.SaveUnupdatedDeliveries(oldState.UnapdatedDeliveries);
            File.Move(stateFile, Path.Combine(ServiceFactory.Instance.ConfigService.DataStorageDirectoryPath, "ServerToPluginExchangeState.xml.old"));
        }
    }
}
