/*
 * Answers license questions for the rest of the cash server: license fields, module presence,
 * regional features, certificate keys and country e-invoicing switches. It also hands out module
 * connections. A plural connection is a per-client slot that is reused where possible and
 * otherwise obtained from the license client. Singular connections are reference-counted per
 * module id; a locked module may be taken from a neighbour. Each hand-out returns an IDisposable
 * that releases it under syncObj. GetUsageInfo combines local and neighbour usage with the license
 * limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Licensing.ServiceContracts;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Determinable;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Common.Core;
using Brarovo.Licensing.Client;
using Brarovo.Licensing.Core;
using JetBrains.Annotations;

namespace Brarovo.CashServer.Services.Licensing
{
    internal sealed partial class LicensingService
    {
        public string GetCompanyName()
        {
            return licenseClient.GetLicense().CompanyName;
        }
        public int? GetCrmOrganizationId()
        {
            return licenseClient.GetLicense().CrmOrganizationId;
        }
        public string GetSerialNumber()
        {
            return licenseClient.GetLicense().SerialNumber;
        }
        public string GetLicenseText()
        {
            return licenseClient.GetLicense().ToString();
        }
        public string GetEnabledRegionalFeaturesText()
        {
            return GetEnabledRegionalFeaturesText(licenseClient);
        }
        /// <summary>
        /// Builds one line per enabled feature as its value followed by its index in parentheses.
        /// It returns an empty string when no feature is enabled.
        /// </summary>
        private string GetEnabledRegionalFeaturesText([NotNull] ILicenseServiceClient licenseClientLocal)
        {
            if (licenseClientLocal == null)
            {
                throw new ArgumentNullException(nameof(licenseClientLocal));
            }

            var enabledRegionalFeatures = RegionalFeatureId.VALUES
                .Where(rf => IsRegionalFeatureAllowed(rf, licenseClientLocal)).ToArray();
            if (enabledRegionalFeatures.Length == 0)
            {
                return string.Empty;
            }

            var text = new StringBuilder();
            text.AppendLine("Enabled regional features:");
            foreach (var rf in enabledRegionalFeatures)
            {
                text.Append(rf._Value).Append("(").Append(rf.Index).Append(")").AppendLine();
            }

            return text.ToString();
        }

        /// <summary>
        /// Passed to the license client factory in the constructor. It logs the enabled features
        /// only when there is at least one.
        /// </summary>
        private void DumpRegionalFeatures([NotNull] ILicenseServiceClient licenseClientLocal)
        {
            if (licenseClientLocal == null)
            {
                throw new ArgumentNullException(nameof(licenseClientLocal));
            }

            var enabledRegionalFeaturesText = GetEnabledRegionalFeaturesText(licenseClientLocal);
            if (enabledRegionalFeaturesText.Length > 0)
            {
                Log.Info(enabledRegionalFeaturesText);
            }
        }

        public bool IsRegionalFeatureAllowed(RegionalFeatureId feature)
        {
            return IsRegionalFeatureAllowed(feature, licenseClient);
        }

        private bool IsRegionalFeatureAllowed(RegionalFeatureId feature, [NotNull] ILicenseServiceClient licenseClientLocal)
        {
            if (feature == null)
            {
                throw new ArgumentNullException(nameof(feature));
            }

            if (licenseClientLocal == null)
            {
                throw new ArgumentNullException(nameof(licenseClientLocal));
            }

            // The feature's own EnabledWhenModuleIsMissing flag is passed on, so the license
            // client decides what happens when the module is absent.
            return licenseClientLocal.IsRegionalFeatureEnabled(feature.Index, feature.EnabledWhenModuleIsMissing);
        }

        #region Plural connections

        /// <summary>
        /// Reserves a plural slot for moduleId and clientId and returns a handle that gives it
        /// back. Singular module ids are rejected before the lock is taken.
        /// </summary>
        public IDisposable GetPluralConnection(int moduleId, Guid? clientId = null)
        {
            if (SingularModuleIds.Contains(moduleId))
            {
                throw new ArgumentOutOfRangeException(nameof(moduleId), moduleId, "Specified module id cannot be used for plural connections.");
            }

            lock (syncObj)
            {
                CheckNotDisposed();

                // Prefers the slot already used by the same client, then any free slot for the
                // module. A null clientId never matches a used slot, because each used slot gets a
                // non-null ClientId below, so null callers always get a free or new slot.
                var moduleUsageInfo = pluralModuleConnections.FirstOrDefault(info => info.ModuleId == moduleId && info.ClientId == clientId && info.IsUsed)
                                      ?? pluralModuleConnections.FirstOrDefault(info => info.ModuleId == moduleId && !info.IsUsed);

                if (moduleUsageInfo == null)
                {
                    var connectionId = Guid.NewGuid();
                    // Asks for a new connection under a fresh id. The last argument is true while
                    // the RMS connection is down.
                    var response = ExecuteWithLimitCheck(() => licenseClient.GetPluralConnection(moduleId, connectionId, rmsConnectionService.ConnectionStatus != ConnectionStatus.Connected), moduleId);
                    if (response.Status != GetConnectionsResponse.ResponseStatus.Obtained)
                    {
                        throw InsufficientLicenseException(response);
                    }

                    moduleUsageInfo = new PluralModuleUsageInfo(moduleId, connectionId);
                    pluralModuleConnections.Add(moduleUsageInfo);
                    OnLicenseUsageChanged();
                }

                moduleUsageInfo.IsUsed = true;
                // With no clientId given, a random id is stored, which no later call can match.
                moduleUsageInfo.ClientId = clientId ?? Guid.NewGuid();

                return Disposable.Create(() =>
                {
                    lock (syncObj)
                    {
                        CheckNotDisposed();

                        // If the license client releases the connection, the slot is dropped.
                        // Otherwise it stays as a free slot for the next caller. Either way,
                        // neighbours are told that usage changed.
                        if (licenseClient.TryReleaseConnection(moduleUsageInfo.ConnectionId))
                        {
                            pluralModuleConnections.Remove(moduleUsageInfo);
                        }
                        else
                        {
                            moduleUsageInfo.IsUsed = false;
                        }

                        OnLicenseUsageChanged();
                    }
                });
            }
        }

        /// <summary>
        /// Checks connection and returns error message if any.
        /// Otherwise null.
        /// </summary>
        public string CheckPluralConnection(int moduleId, Guid clientId)
        {
            if (SingularModuleIds.Contains(moduleId))
            {
                throw new ArgumentOutOfRangeException(nameof(moduleId), moduleId, "Specified module id cannot be used for plural connections.");
            }

            lock (syncObj)
            {
                CheckNotDisposed();

                // Only a slot currently in use by exactly this client counts. A free slot for the
                // same module gives the error message.
                var moduleUsageInfo = pluralModuleConnections.FirstOrDefault(info => info.ModuleId == moduleId && info.ClientId == clientId && info.IsUsed);
                if (moduleUsageInfo == null)
                {
                    return $"There is no acquired slot for module {moduleId} and client {clientId}.";
                }

                return null;
            }
        }

        #endregion

        #region Singular connections

        /// <summary>
        /// Adds a reference to each requested singular module, obtaining missing ones from the
        /// license client or from neighbours. It returns a task for a handle that releases those
        /// references. Input is checked before any locking: null, empty and non-singular ids throw.
        /// </summary>
        public System.Threading.Tasks.Task<IDisposable> GetSingularConnections(params int[] moduleIds)
        {
            if (moduleIds == null)
            {
                throw new ArgumentNullException(nameof(moduleIds));
            }

            if (moduleIds.Length == 0)
            {
                throw new ArgumentException("Module ids array is empty.", nameof(moduleIds));
            }

            if (!moduleIds.All(SingularModuleIds.Contains))
            {
                throw new ArgumentOutOfRangeException(
                    nameof(moduleIds),
                    moduleIds.First(id => !SingularModuleIds.Contains(id)),
                    "Specified module id cannot be used for singular connection.");
            }

            // Fast path: if the lock is free at once and every module is already held, references
            // are added and a completed task is returned without a thread switch.
            if (Monitor.TryEnter(syncObj))
            {
                try
                {
                    CheckNotDisposed();

                    var missingModuleIds = moduleIds
                        .Where(id => !singularModuleConnections.ContainsKey(id))
                        .ToArray();
                    if (missingModuleIds.Length == 0)
                    {
                        moduleIds.ForEach(id => singularModuleConnections[id].AddRef());
                        return TaskUtils.ToCompletedTask(
                            Disposable.Create(() => { ReleaseSingularConnections(moduleIds); }));
                    }
                }
                finally
                {
                    Monitor.Exit(syncObj);
                }
            }

            // Slow path, on a pool thread: the lock was busy or modules are missing. The check is
            // repeated because state may have changed before this lock was taken.
            return Task.Run(() =>
            {
                lock (syncObj)
                {
                    CheckNotDisposed();

                    var missingModuleIds = moduleIds
                        .Where(id => !singularModuleConnections.ContainsKey(id))
                        .ToArray();
                    if (missingModuleIds.Length == 0)
                    {
                        moduleIds.ForEach(id => singularModuleConnections[id].AddRef());
                        return Disposable.Create(() => { ReleaseSingularConnections(moduleIds); });
                    }

                    var response = ExecuteWithLimitCheck(() => licenseClient.GetSingularConnections(missingModuleIds), missingModuleIds);

                    // On Locked, connections are taken from neighbours, and only the modules still
                    // missing are requested again. For example, request [100, 800] with 100 held:
                    // if a neighbour gives up 800, nothing is left to request and the response is
                    // treated as Obtained.
                    if (response.Status == GetConnectionsResponse.ResponseStatus.Locked)
                    {
                        var takenModuleIds = TryTakeConnectionsFromClients(missingModuleIds).ToList();
                        if (takenModuleIds.Count > 0)
                        {
                            takenModuleIds.ForEach(moduleId => singularModuleConnections.Add(moduleId, new SingularModuleUsageInfo()));
                            OnLicenseUsageChanged();

                            // Taken modules are already in the dictionary, so removing them here
                            // keeps the Add below from hitting a duplicate key.
                            missingModuleIds = missingModuleIds.Except(takenModuleIds.Select(moduleId => moduleId)).ToArray();
                            response = missingModuleIds.Length == 0
                                ? new GetConnectionsResponse(GetConnectionsResponse.ResponseStatus.Obtained)
                                : ExecuteWithLimitCheck(() => licenseClient.GetSingularConnections(missingModuleIds),
                                    missingModuleIds);
                        }
                    }

                    if (response.Status != GetConnectionsResponse.ResponseStatus.Obtained)
                    {
                        throw InsufficientLicenseException(response);
                    }

                    missingModuleIds.ForEach(moduleId => singularModuleConnections.Add(moduleId, new SingularModuleUsageInfo()));

                    // References are added for every requested id, both newly obtained and already
                    // held ones, so one Release per id balances this call.
                    moduleIds.ForEach(id => singularModuleConnections[id].AddRef());
                    OnLicenseUsageChanged();

                    return Disposable.Create(() => { ReleaseSingularConnections(moduleIds); });
                }
            });
        }

        /// <summary>
        /// Decrements each module's reference count under the lock. Entries are not removed from
        /// the dictionary here.
        /// </summary>
        private void ReleaseSingularConnections(int[] moduleIds)
        {
            lock (syncObj)
            {
                CheckNotDisposed();
                moduleIds.ForEach(id => singularModuleConnections[id].Release());
            }
        }

        #endregion

        public DateTime? GetModuleExpireDate(int moduleId)
        {
            return licenseClient.GetModuleExpireDate(moduleId);
        }

        public bool IsDeliveryEnabled => IsModulePresent(400);
        public bool IsKitchenEnabled => IsModulePresent(1200);
        public bool IsProductStocksEnabled => IsModulePresent(1800);

        public bool IsModulePresent(int moduleId)
        {
            return licenseClient.IsModulePresent(moduleId);
        }

        public bool IsPluginDeveloperModulePresent()
        {
            return licenseClient.IsModulePresent(21009108);
        }

        public bool IsServerLockedByDemoRestrictions()
        {
            // Any non-zero restriction value is treated as locked.
            return licenseClient.GetRestrictionStateSafe(0, RestrictionId.RESTAURANTS, 0m) != 0m;
        }

        /// <summary>
        /// Returns null before Init. Local plural rows count slots per module, used or free. Local
        /// singular rows count 1 if the reference count is non-zero and 0 otherwise. Neighbour rows
        /// count the connection ids each neighbour reports. The result also holds the maximum
        /// allowed connections for each module id found, taken as Item1 at the current time.
        /// </summary>
        public LicenseUsageDiagnosticInfo GetUsageInfo()
        {
            if (!initialized)
            {
                return null; // there is no diagnostic info available
            }

            // This agent is looked up by the id read in Init, outside the lock.
            var agent = serverEntitiesManager.Get<Data.IAgent>(agentId);

            lock (syncObj)
            {
                var now = DateTime.Now;
                var pluralInfo = pluralModuleConnections
                    .GroupBy(info => info.ModuleId)
                    .Select(moduleId => new ModuleUsageDiagnosticInfo(agent, moduleId.Key, moduleId.Count()));
                var singularInfo = singularModuleConnections
                    .Select(p => new ModuleUsageDiagnosticInfo(agent, p.Key, p.Value.RefCount != 0 ? 1 : 0));
                var agentInfo = neighbours.SelectMany(p => p.Value.Modules.Select(m => new ModuleUsageDiagnosticInfo(p.Key, m.ModuleId, m.ConnectionIds.Length)));
                var allInfos = pluralInfo.Concat(singularInfo).Concat(agentInfo).ToList().AsReadOnly();

                return new LicenseUsageDiagnosticInfo(
                    allInfos,
                    allInfos.Select(info => info.ModuleId).Distinct().ToDictionary(moduleId => moduleId, moduleId => licenseClient.GetMaxAllowedConnections(moduleId, now).Item1));
            }
        }

        /// <summary>
        /// The additional key is included only if Init loaded it.
        /// </summary>
        public IReadOnlyList<string> GetCertificateKeys()
        {
            return additionalCertificateKey == null
                ? new[] { PrimaryCertificateKey }
                : new[] { PrimaryCertificateKey, additionalCertificateKey };
        }

        public string GetLicenseHardwareId()
        {
            return licenseClient.GetLicense().HwId;
        }

        public bool IsBulgarianModuleActive(int moduleId)
        {
            // Needs both the configuration switch and the module.
            return configService.CashServerConfig.EnableBgEInvoice && licenseClient.IsModulePresent(moduleId);
        }

        public bool IsBulgarianEInvoiceActive()
        {
            // Because && binds tighter than ||, the country override applies only when
            // ForceEInvoiceCountry is set. It is matched case-insensitively by upper-casing.
            return IsBulgarianModuleActive(21071101) ||
                   configService.CashServerConfig.ForceEInvoiceCountry != null &&
                   configService.CashServerConfig.ForceEInvoiceCountry.ToUpper() == "BG";
        }

        public bool IsItalianEInvoiceActive()
        {
            return IsRegionalFeatureAllowed(RegionalFeatureId.IT_EINVOICE) ||
                   configService.CashServerConfig.ForceEInvoiceCountry != null &&
                   configService.CashServerConfig.ForceEInvoiceCountry.ToUpper() == "IT";
        }

        public bool IsPolishEInvoiceActive()
        {
            return licenseClient.IsModulePresent(21057109) ||
                   configService.CashServerConfig.ForceEInvoiceCountry != null &&
                   configService.CashServerConfig.ForceEInvoiceCountry.ToUpper() == "PL";
        }

        public bool IsPortugalInvoiceActive()
        {
            return licenseClient.IsModulePresent(21091101);
        }

        /// <summary>
        /// Unlike the other country checks, the override is read through the static ServiceBase
        /// configuration accessor, and its code is "SP".
        /// </summary>
        public bool IsSpanishEInvoiceActive()
        {
            return licenseClient.IsModulePresent(21070401) ||
                   ServiceBase.Services.Config.CashServerConfig.ForceEInvoiceCountry != null &&
                   ServiceBase.Services.Config.CashServerConfig.ForceEInvoiceCountry.ToUpper() == "SP";
        }

        public bool IsSplitBillBetweenGuestsActiveByModuleId(int moduleId)
        {
            return configService.CashServerConfig.SplitBillBetweenGuests && licenseClient.IsModulePresent(moduleId);
        }

        public bool IsSplitBillBetweenGuestsActive()
        {
            // The feature on its own is enough. Otherwise both the configuration switch and module
            // 21075501 are required.
            return IsRegionalFeatureAllowed(RegionalFeatureId.SPLIT_BILL_BETWEEN_GUESTS) ||
                   IsSplitBillBetweenGuestsActiveByModuleId(21075501);
        }

        public bool IsMultiQtyMarksActive =>
            licenseClient.IsModulePresent(21100901) &&
            configService.CashServerConfig.EnableMultiQtyMarks;
    }
}
