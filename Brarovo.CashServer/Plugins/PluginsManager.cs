/*
 * Finds plugins under the plugins directory, keeps their metadata cached in storage, and loads
 * them in two ways. Plugins whose ApiVersion is "No" are created in-process and receive lifecycle
 * callbacks. All other plugins are queued and passed to a starting/hosting service after signature
 * and license checks. The usual sequence is: Search supplies metadata, TryLoadNoApiPlugins and
 * SetApiPlugins take it, and NotifyModelsCreated runs LoadApiPlugins on a long-running task.
 * Plugins refused a license wait in a set and are retried whenever the RMS connection reports
 * Connected. Mutable state is guarded by syncObj, and once the disposed flag is set the locked
 * entry points return without effect.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Policy;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Microsoft.Extensions.Hosting;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Plugins.BindingValidation;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Helpers;
using Brarovo.Framework.Legacy;
using IxteMex.Api.Common;
using IxteMex.Api.Ipc;
using IxteMex.Common;
using IxteMex.Common.Core;
using IxteMex.Localization.Resources;
using Brarovo.Telemetry;

namespace Brarovo.CashServer.Plugins
{
    internal sealed class PluginsManager : IPluginsService, IDisposable
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(PluginsManager));
        private static readonly ILog ApiLog = LogFactory.Instance.GetLogger(typeof(ServiceProviderFactory));
        /// <summary>
        /// Each immediate subdirectory is one plugin, and the directory name is used as the plugin
        /// name everywhere below.
        /// </summary>
        private static readonly DirectoryInfo PluginsDirectory = new DirectoryInfo(ServiceProviderFactory.PluginsPath);
        /// <summary>
        /// Static, so it is shared by all instances. CheckLicenseAndLoadApiPlugin writes it and
        /// DumpPluginsMetadata reads and clears it.
        /// </summary>
        private static readonly Dictionary<string, string> PluginLicenseStatuses = new Dictionary<string, string>();
        private const string DllSearchPattern = "*.dll";
        private const string LicenseStatusLicensed = "licensed";
        private const string LicenseStatusNoLicense = "no_license";

        private readonly object syncObj = new object();
        private readonly IMainThreadDispatcher mainThreadDispatcher;
        private readonly IRmsConnectionService rmsConnectionService;
        private readonly IRemotingHelper remotingHelper;
        private readonly ILicensingService licensingService;
        /// <summary>
        /// Holds plugins whose license connection was refused. A set, so retrying the same plugin
        /// never adds a duplicate. OnConnectedToRmsServer drains it.
        /// </summary>
        private readonly HashSet<PluginMetadata> waitingForLicensePlugins = new HashSet<PluginMetadata>();
        /// <summary>
        /// Queue drained and cleared by every LoadApiPlugins pass that gets past its early exits.
        /// </summary>
        private readonly List<PluginMetadata> waitingForLoadPlugins = new List<PluginMetadata>();
        /// <summary>
        /// Collects plugins from both the in-process and the api paths until the next dump. It is
        /// locked on its own, always inside syncObj in the code here.
        /// </summary>
        private readonly List<PluginMetadata> signatureCheckedPlugins = new List<PluginMetadata>();
        /// <summary>
        /// Only in-process plugins that were created and initialised without an exception are
        /// added. The keys receive the AfterServerStarted and AfterModelsCreated callbacks and
        /// Dispose.
        /// </summary>
        private readonly Dictionary<ICashServerPluginContext, string> inProcPluginsWithVersion = new Dictionary<ICashServerPluginContext, string>();
        private IStartingService startingService;
        private IHostingService hostingService;
        private IDisposable rmsConnectionSubscription;
        /// <summary>
        /// Becomes true on the first LoadApiPlugins pass that passes the empty-queue check, even if
        /// that pass is then skipped. After that, SetApiPlugins stops posting the
        /// unsupported-plugin error.
        /// </summary>
        private bool initialApiPluginsLoadingCompleted;
        // Set when plugin hosting is suspended before the first LoadApiPlugins run:
        // the initial loading of the api plugins is then skipped.
        private bool skipInitialApiPluginsLoading;
        /// <summary>
        /// Names of directories rescanned by the last Search that produced no metadata. They are
        /// reported as failed scans.
        /// </summary>
        private IReadOnlyCollection<string> emptyPluginDirs = Array.Empty<string>();
        
        private bool disposed;

        public PluginsManager(IMainThreadDispatcher mainThreadDispatcher, IRmsConnectionService rmsConnectionService, IRemotingHelper remotingHelper, ILicensingService licensingService, IHostApplicationLifetime hostApplicationLifetime)
        {
            this.mainThreadDispatcher = mainThreadDispatcher;
            this.rmsConnectionService = rmsConnectionService;
            this.remotingHelper = remotingHelper;
            this.licensingService = licensingService;
            // The stop handler is the same one Dispose uses, so shutdown and disposal share a
            // single idempotent path.
            hostApplicationLifetime.ApplicationStopping.Register(ApplicationStoppingHandle);
            // Field initializers run before the constructor body, so bindingTokenValidator and
            // portalKeyStore, declared further down, are already created here.
            SignatureChecker.InitializeBindingValidation(bindingTokenValidator, portalKeyStore, licensingService);
        }

        public IReadOnlyCollection<(Process process, string subprocess)> HostProcessesWithSubprocessName
        {
            // Empty before hosting is first created and after SuspendPluginHosting clears it.
            get { return hostingService?.HostProcessesWithSubprocessName ?? Array.Empty<(Process process, string subprocess)>(); }
        }

        private readonly PortalKeyStore portalKeyStore = new PortalKeyStore();
        private readonly BindingTokenValidator bindingTokenValidator = new BindingTokenValidator(new JwtEs256Verifier(), new PeMetadataReader());

        /// <summary>
        /// Each non-hidden directory is paired with its cached metadata by name. For example, with
        /// directories A, B, C and cached A (fresh), B (stale) and D: A is reused, B and C are
        /// re-read, and D is deleted from the cache. The result is the reused entries plus the
        /// freshly read ones.
        /// </summary>
        internal IReadOnlyCollection<PluginMetadata> Search()
        {
            var cachedMetadata = Storage.GetAllPluginsMetadata();

            // Directories whose names start with "." are ignored entirely.
            var updatedMetadata =
                DirectoryInfoExtensions.GetDirectoriesOrEmpty(PluginsDirectory)
                    .Where(info => !info.Name.StartsWith("."))
                    .FullOuterJoin(cachedMetadata, d => d.Name, m => m.Name)
                    .Select(p => new { Directory = p.First, Metadata = p.Second, IsUpToDate = IsMetadataUpToDate(p.Second, p.First) })
                    .ToList();

            var upToDateMetadata = updatedMetadata.Where(x => x.IsUpToDate).Select(x => x.Metadata.Value).ToList();
            if (upToDateMetadata.Any())
                Log.Debug($"Loaded cached info about {upToDateMetadata.Count} plugins.");

            // A new directory has no cached entry. An updated one has a cached entry whose
            // Manifest.xml timestamp no longer matches.
            var newDirs = updatedMetadata.Where(x => x.Directory.HasValue && x.Metadata.IsEmpty).ToList();
            var updatedDirs = updatedMetadata.Where(x => x.Directory.HasValue && x.Metadata.HasValue && !x.IsUpToDate).ToList();
            var newPluginsInfos = (newDirs.Concat(updatedDirs).Select(x => x.Directory.Value)).ToList();
            IReadOnlyCollection<PluginMetadata> newMetadata = Array.Empty<PluginMetadata>();
            if (newPluginsInfos.Any())
            {
                if (newDirs.Any())
                    Log.Debug($"There are {newDirs.Count} new plugin directories: {newDirs.Select(x => x.Directory.Value.Name).Join(", ")}");
                if (updatedDirs.Any())
                    Log.Debug($"There are {updatedDirs.Count} updated plugin directories: {updatedDirs.Select(x => x.Directory.Value.Name).Join(", ")}");

                // Only new and updated directories are read from disk, so an unchanged plugin
                // costs a single timestamp check.
                newMetadata = MetadataReader.Read(newPluginsInfos);
                Log.Debug($"Found {newMetadata.Count} new plugins.");
            }

            DumpMisplacedAssemblies();

            var oldAndNewMetadata = newMetadata
                .FullOuterJoin(cachedMetadata, x => x.Name, x => x.Name)
                .Select(p => new { NewMetadata = p.First, CachedMetadata = p.Second })
                .ToList();

            // Cached entries whose directory is gone.
            var missingMetadata = updatedMetadata.Where(x => x.Metadata.HasValue && x.Directory.IsEmpty).Select(x => x.Metadata.Value);
            // Stale cached entries whose directory yielded no metadata on the re-read. They are
            // dropped so a broken rescan does not leave outdated data behind.
            var existingMetadata = oldAndNewMetadata.Where(x => x.CachedMetadata.HasValue && x.NewMetadata.IsEmpty).Select(x => x.CachedMetadata.Value)
                .Intersect(updatedDirs.Select(x => x.Metadata.Value));
            // Every freshly read entry is saved, replacing any cached one with the same name.
            var metadataToCache = oldAndNewMetadata.Where(x => x.NewMetadata.HasValue).Select(x => x.NewMetadata.Value).ToList();
            var metadataToOblivion = missingMetadata.Concat(existingMetadata).ToList();
            if (metadataToCache.Any() || metadataToOblivion.Any())
            {
                if (metadataToCache.Any())
                    Log.Debug($"Caching metadata about {metadataToCache.Count} plugins: {metadataToCache.Select(x => x.Name).Join(", ")}");
                if (metadataToOblivion.Any())
                    Log.Debug($"Deleting from cache metadata about {metadataToOblivion.Count} plugins: {metadataToOblivion.Select(x => x.Name).Join(", ")}");

                Storage.SavePluginsMetadata(metadataToCache, metadataToOblivion);
            }

            // Rescanned directory names minus the names that produced metadata. If B above is
            // re-read and yields nothing, B ends up here.
            emptyPluginDirs = newPluginsInfos.Select(d => d.Name).Except(newMetadata.Select(m => m.Name)).ToList();

            // Only freshly read plugins are checked against the security zone. Reused cached
            // entries are not rechecked.
            DumpPluginsBlockedByZone(newMetadata);

            return upToDateMetadata.Concat(newMetadata).ToList();
        }

        /// <summary>
        /// LastWrite is compared with the manifest's UTC file time. A missing manifest or a missing
        /// side of the pair counts as stale, which forces a re-read or a removal.
        /// </summary>
        private static bool IsMetadataUpToDate(Maybe<PluginMetadata> metadata, Maybe<DirectoryInfo> dir)
        {
            if (metadata.IsEmpty || dir.IsEmpty)
                return false;

            var file = new FileInfo(Path.Combine(dir.Value.FullName, "Manifest.xml"));
            return file.Exists && metadata.Value.LastWrite == file.LastWriteTimeUtc.ToFileTimeUtc();
        }

        /// <summary>
        /// Returns the type names of every "No" plugin that was attempted, including any whose load
        /// was skipped or failed. Returns an empty list when there are none or after disposal.
        /// </summary>
        public List<string> TryLoadNoApiPlugins(IReadOnlyCollection<PluginMetadata> plugins, PluginEnvironment environment)
        {
            if (plugins == null)
                throw new ArgumentNullException(nameof(plugins));

            var noApiPlugins = plugins.Where(x => x.ApiVersion == "No").ToList();
            if (noApiPlugins.Count == 0)
                return new List<string>();

            Log.DebugFormat("Loading {0} in-process plugins...", noApiPlugins.Count);

            lock (syncObj)
            {
                if (disposed)
                    return new List<string>();

                noApiPlugins.ForEach(plugin => LoadNoApiPlugin(plugin, environment));

                // In-process plugins join the signature-check list so they appear in the next dump
                // produced by LoadApiPlugins.
                lock (signatureCheckedPlugins)
                    signatureCheckedPlugins.AddRange(noApiPlugins);

                return noApiPlugins.Select(plugin => plugin.TypeName).ToList();
            }
        }

        /// <summary>
        /// A missing file or a failed signature check returns quietly. An exception from creation
        /// or InitContext is logged, and the plugin is then left unregistered.
        /// </summary>
        private void LoadNoApiPlugin(PluginMetadata plugin, PluginEnvironment environment)
        {
            Log.DebugFormat("Loading '{0}' from '{1}'", plugin.TypeName, plugin.FileName);

            var fileFullPath = GetPluginFileFullPath(plugin);

            if (!File.Exists(fileFullPath))
            {
                ApiLog.Warn("Cannot load " + plugin.Name + " because plugin file doesn't exist: " + fileFullPath);
                return;
            }

            if (!SignatureChecker.VerifyNoApiPlugin(plugin, fileFullPath))
                return;

            try
            {
                // The instance is registered only after InitContext succeeds. A plugin that throws
                // during initialisation therefore gets no later callbacks and is never disposed
                // here.
                var plg = AssemblyHelper.GetInstanceFrom<ICashServerPluginContext>(fileFullPath, plugin.TypeName);
                plg.InitContext(environment);

                var version = GetFileVersion(plugin);
                inProcPluginsWithVersion.Add(plg, version);

                Log.Debug($"Loaded '{plugin.TypeName}' version {version}");
            }
            catch (Exception ex)
            {
                Log.Error("Plugin loading failed", ex);
            }
        }

        /// <summary>
        /// The filter is called with "No" allowed, so in-process plugins are not reported as
        /// unsupported. They are then excluded from the queue at the end.
        /// </summary>
        public void SetApiPlugins(IReadOnlyCollection<PluginMetadata> plugins)
        {
            if (plugins == null)
                throw new ArgumentNullException(nameof(plugins));

            var (supportedPlugins, unsupportedPlugins) = FilterUnsupportedPlugins(plugins, true);

            DumpUnsupportedPlugins(unsupportedPlugins);

            var unsupportedApiVersion = unsupportedPlugins.Select(m => m.Name).Concat(emptyPluginDirs).ToList();
            // Shown only before the first load completes. The reload in ResumePluginHosting passes
            // through here again and would otherwise repeat the message.
            if (unsupportedApiVersion.Any() && !initialApiPluginsLoadingCompleted)
            {
                var formatString = unsupportedApiVersion.Count == 1
                    ? CashServerLocalResources.CannotLoadUnsupportedPlugin
                    : CashServerLocalResources.CannotLoadUnsupportedPlugins;
                var message = string.Format(formatString, unsupportedApiVersion.Join(", "));
                ServiceFactory.Instance.Messages.AddErrorMessage(message, MessagesResources.FrontApi);
            }

            plugins = supportedPlugins;

            // On a terminal that is not the main cash, plugins flagged single-instance are kept
            // out of the queue.
            var disableSingleInstancePlugins = !ServiceFactory.Instance.MainCash.IsMainCash;

            lock (syncObj)
            {
                if (disposed)
                    return;

                if (disableSingleInstancePlugins)
                {
                    var (singleInstancePlugins, multiInstancePlugins) = plugins.Split(p => p.IsSingleInstance);
                    plugins = multiInstancePlugins;

                    if (singleInstancePlugins.Any())
                        ApiLog.Debug($"Following {singleInstancePlugins.Count} single instance plugins will not be loaded on this terminal: {singleInstancePlugins.Join(", ", p => p.Name)}");
                }

                waitingForLoadPlugins.Set(plugins.Where(plugin => plugin.ApiVersion != "No"));
            }
        }

        /// <summary>
        /// Runs under syncObj. It creates the hosting services on demand, checks and starts every
        /// queued plugin, reports validation and license problems, and logs the accumulated
        /// signature-check table.
        /// </summary>
        private void LoadApiPlugins()
        {
            lock (syncObj)
            {
                if (disposed)
                    return;

                // Even with an empty queue, the pass still runs when the developer module is
                // present. That creates the hosting services and the RMS subscription.
                if (waitingForLoadPlugins.Count == 0 && !licensingService.IsPluginDeveloperModulePresent())
                    return;

                var isInitialLoad = !initialApiPluginsLoadingCompleted;
                if (isInitialLoad)
                {
                    // Set before the skip check, so a skipped initial load still counts as done.
                    // ResumePluginHosting then takes its reload path instead of just clearing the
                    // skip flag.
                    initialApiPluginsLoadingCompleted = true;

                    if (skipInitialApiPluginsLoading)
                    {
                        ApiLog.Debug("Skipping plugins loading because of upgrade lock.");
                        return;
                    }
                }

                if (startingService == null)
                {
                    ApiLog.Debug("Initializing plugins hosting service...");

                    // With the experimental external api enabled, the hosting service is created
                    // without the remoting helper.
                    startingService = ServiceProviderFactory.CreateStartingService(ServiceFactory.Instance.Config.CashServerConfig.EnableExperimentalExternalApi);
                    hostingService = ServiceProviderFactory.CreateHostingService(startingService, licensingService, ServiceFactory.Instance.Config.CashServerConfig.EnableExperimentalExternalApi ? null : remotingHelper);
                }

                ApiLog.DebugFormat("Loading {0} api plugins...", waitingForLoadPlugins.Count);

                // Must precede the loop: the signature checks inside CheckLicenseAndLoadApiPlugin
                // use the validation state prepared here.
                PrepareValidationData(isInitialLoad);

                Directory.CreateDirectory(HomePathHelper.PluginsDataStoragePath);

                // Created only once. Only Connected states reach OnConnectedToRmsServer, where
                // license-blocked plugins are retried.
                if (rmsConnectionSubscription == null) // initial setup of rms automodule connectivity
                {
                    rmsConnectionSubscription = rmsConnectionService.CurrentState
                        .Where(x => x.Item1 == ConnectionStatus.Connected)
                        .Subscribe(_ => OnConnectedToRmsServer());
                }

                foreach (var plugin in waitingForLoadPlugins)
                    CheckLicenseAndLoadApiPlugin(plugin);

                // Snapshot taken before clearing the queue, so the checked plugins can still be
                // dumped below.
                var checkedPlugins = waitingForLoadPlugins.ToArray();
                waitingForLoadPlugins.Clear();

                var failures = SignatureChecker.TakeValidationFailures();
                if (failures.Count > 0)
                    ReportValidationFailures(failures);

                // Without pending license waits there is nothing to retry on reconnect. Otherwise
                // one error names the blocked plugins, using the singular resource when there is
                // exactly one.
                if (waitingForLicensePlugins.Count == 0)
                    rmsConnectionSubscription?.Dispose();
                else
                {
                    var formatString = waitingForLicensePlugins.Count == 1 ? CashServerLocalResources.CannotLoadPluginDueToInsufficientLicense : CashServerLocalResources.CannotLoadPluginsDueToInsufficientLicense;
                    var name = waitingForLicensePlugins.Count == 1 ? waitingForLicensePlugins.Single().Name : waitingForLicensePlugins.Select(plugin => plugin.Name).Join(", ");
                    var message = string.Format(formatString, name);
                    ServiceFactory.Instance.Messages.AddErrorMessage(message, MessagesResources.FrontApi);
                }

                lock (signatureCheckedPlugins)
                {
                    signatureCheckedPlugins.AddRange(checkedPlugins);
                    if (signatureCheckedPlugins.Count <= 0)
                        return;

                    DumpPluginsMetadata("Plugins signature check results:", signatureCheckedPlugins);
                    signatureCheckedPlugins.Clear();
                }
            }
        }

        /// <summary>
        /// Cached data is restored only on the initial load and only when the signature checker
        /// holds nothing yet. Later passes just log the current state.
        /// </summary>
        internal static void PrepareValidationData(bool isInitialLoad)
        {
            // First load only: restore the validation data from the local cache if none has been received yet.
            if (isInitialLoad && !SignatureChecker.HasValidationData)
                RestoreValidationDataFromCache();

            var (policyLevel, hasPortalKey) = SignatureChecker.GetValidationState();
            ApiLog.Info($"Plugin validation state before loading: policy={policyLevel?.ToString() ?? "not received (soft mode)"}, portalKey={(hasPortalKey ? "present" : "absent")}.");
        }

        /// <summary>
        /// Fills the signature-check cache from the validation data stored in the local database,
        /// so plugin binding validation can work without connecting to RMS.
        /// </summary>
        internal static void RestoreValidationDataFromCache()
        {
            try
            {
                var stored = ServiceFactory.Instance.FrontEntities.TryGetSingleton<PluginValidationData>();

                // Nothing was stored: the validation state stays empty.
                if (stored == null || (string.IsNullOrWhiteSpace(stored.PublicKeyPem) && string.IsNullOrWhiteSpace(stored.PolicyLevel)))
                {
                    ApiLog.Info("Plugin validation: no cached validation data in local DB — loading plugins in soft mode.");
                    return;
                }

                // A parse error is logged but not fatal. Whatever level the parser returned is
                // still handed on with the keys.
                var policyLevel = PluginValidationPolicyParser.ParseLevel(stored.PolicyLevel, out var policyError);
                if (policyError != null)
                    ApiLog.Warn($"Plugin validation: cached policy '{stored.PolicyLevel}' is invalid: {policyError}");

                var keys = SignatureChecker.DeserializePublicKeys(stored.PublicKeyPem);

                // Data already received from RMS has priority: the cache is applied only if there is none.
                var applied = SignatureChecker.TryRestoreValidationDataIfAbsent(keys, policyLevel);
                ApiLog.Info(applied ? "Plugin validation: validation data restored from local cache." : "Plugin validation: RMS data already received, local cache ignored.");
            }
            catch (Exception ex)
            {
                ApiLog.Warn("Plugin validation: failed to restore validation data from local cache — loading plugins in soft mode.", ex);
            }
        }

        /// <summary>
        /// Splits the failures by the way they are shown to the user: a blocked plugin gets an error
        /// message, plugins that merely miss a valid signature get a single warning.
        /// </summary>
        private static void ReportValidationFailures(IReadOnlyCollection<SignatureChecker.PluginValidationFailure> failures)
        {
            var blockedPlugins = new List<SignatureChecker.PluginValidationFailure>();
            var unsignedPlugins = new List<SignatureChecker.PluginValidationFailure>();
            // Each failure lands in exactly one list: blocked ones produce an error, the rest
            // produce a warning.
            foreach (var failure in failures)
            {
                if (failure.IsBlocked)
                    blockedPlugins.Add(failure);
                else
                    unsignedPlugins.Add(failure);
            }

            if (unsignedPlugins.Count > 0)
            {
                var names = unsignedPlugins.Select(f => f.Name).Join(", ");
                // Exactly one name selects the singular resource, and two or more select the
                // plural form with a comma-joined list.
                var formatString = unsignedPlugins.Count == 1
                    ? CommonLocalResources.AddonHasNoSignatureFormat
                    : CommonLocalResources.AddonsHaveNoSignatureFormat;
                var message = string.Format(formatString, names);
                ServiceFactory.Instance.Messages.AddWarningMessage(message, MessagesResources.FrontApi);
            }

            if (blockedPlugins.Count > 0)
            {
                var names = blockedPlugins.Select(f => f.Name).Join(", ");
                var formatString = blockedPlugins.Count == 1
                    ? CommonLocalResources.PluginBlockedByValidationPolicy
                    : CommonLocalResources.PluginsBlockedByValidationPolicy;
                var message = string.Format(formatString, names);
                ServiceFactory.Instance.Messages.AddErrorMessage(message, MessagesResources.FrontApi);
            }
        }

        /// <summary>
        /// Always called under syncObj, from LoadApiPlugins or OnConnectedToRmsServer. The file
        /// must exist and pass the signature check before any license is requested.
        /// </summary>
        private void CheckLicenseAndLoadApiPlugin(PluginMetadata plugin)
        {
            var fileFullPath = GetPluginFileFullPath(plugin);

            if (!File.Exists(fileFullPath))
            {
                ApiLog.Warn("Cannot load “" + plugin.Name + "” because plugin file doesn't exist: " + fileFullPath);
                return;
            }

            if (!SignatureChecker.VerifyApiPlugin(plugin, fileFullPath))
                return;

            // Plugins without a module id skip licensing entirely. For the others, a refused
            // connection parks the plugin in the wait set and records "no_license". A granted one
            // removes it from the set and hands the connection to the hosting service.
            if (plugin.ModuleId.HasValue)
            {
                IDisposable connection;
                try
                {
                    connection = licensingService.GetPluralConnection(plugin.ModuleId.Value);
                }
                catch (InsufficientLicenseException ex)
                {
                    ApiLog.Warn($"Cannot load “{plugin.Name}” due to insufficient license for module {plugin.ModuleId.Value}: {ex.Reason}");
                    waitingForLicensePlugins.Add(plugin);
                    PluginLicenseStatuses[plugin.Name] = LicenseStatusNoLicense;
                    return;
                }

                waitingForLicensePlugins.Remove(plugin);
                // hostingService is non-null here because LoadApiPlugins creates it before any
                // plugin is checked, and SuspendPluginHosting empties the wait set when it drops
                // the service.
                hostingService.AddLicenseConnection(plugin.ModuleId.Value, connection);
                PluginLicenseStatuses[plugin.Name] = LicenseStatusLicensed;
            }

            // A copy of the IxteMex.Api assembly matching the plugin's api version, found
            // anywhere under the plugin directory, is renamed to .bak before the plugin starts.
            foreach (var subModuleName in Directory.GetFiles(Path.Combine(PluginsDirectory.FullName, plugin.Name), "IxteMex.Api." + plugin.ApiVersion + ".dll", SearchOption.AllDirectories))
            {
                var apiLibBakName = subModuleName + ".bak";
                File.Move(subModuleName, apiLibBakName);
                ApiLog.Warn(subModuleName + " was found and renamed to " + apiLibBakName + ".");
            }

            var version = GetFileVersion(plugin);

            // The version read from the plugin's file and the recovery options derived from its
            // manifest flag are passed to the starting service together with the module id.
            var options = GetPluginRecoveryOptions(plugin);
            startingService.Start(fileFullPath, plugin.TypeName, plugin.Name, version, plugin.ModuleId, options);
        }

        /// <summary>
        /// RestartOnCrash false returns null, true gives zero delay with the count 4, and an unset
        /// flag falls back to RecoveryOptions.Default.
        /// </summary>
        private static RecoveryOptions GetPluginRecoveryOptions(PluginMetadata plugin)
        {
            var canRestart = plugin.RestartOnCrash == false ? false : (bool?) null;
            if (canRestart == false)
                return null;

            return plugin.RestartOnCrash == true ? new RecoveryOptions(TimeSpan.Zero, 4) : RecoveryOptions.Default;
        }

        /// <summary>
        /// Runs on the subscription's notification thread and takes syncObj like every other
        /// mutation.
        /// </summary>
        private void OnConnectedToRmsServer()
        {
            lock (syncObj)
            {
                if (disposed)
                    return;

                // Iterates a copy because a successful license check removes the plugin from the
                // set being walked.
                foreach (var plugin in waitingForLicensePlugins.ToList())
                    CheckLicenseAndLoadApiPlugin(plugin);

                // Once every waiting plugin is licensed, the subscription is disposed and cleared,
                // so no further reconnects trigger work.
                if (waitingForLicensePlugins.Count == 0)
                {
                    rmsConnectionSubscription?.Dispose();
                    rmsConnectionSubscription = null;
                }
            }
        }

        public void TryNotificateForCashServerStarted()
        {
            lock (syncObj)
            {
                if (disposed)
                    return;

                inProcPluginsWithVersion.Keys.ForEach(plugin => plugin.AfterServerStarted());
            }
        }

        public void NotifyModelsCreated()
        {
            lock (syncObj)
            {
                if (disposed)
                    return;

                // Each in-process plugin gets its own inner provider, keyed by its runtime type
                // name and the file version recorded at load.
                foreach (var pair in inProcPluginsWithVersion)
                {
                    var name = pair.Key.GetType().Name;
                    var version = pair.Value;

                    var innerProvider = ServiceProviderFactory.CreateInnerPluginsServiceProvider(name, version);
                    pair.Key.AfterModelsCreated(innerProvider);
                }
                
                // Set while still holding the lock, after every in-process plugin has received its
                // provider.
                ModelsCreated = true;
            }

            //по непонятным причинам запуск плагинов (который ниже) невозможен в основном потоке - есть deadlock
            //переносим запуск в параллельный поток (на время уже запущенного процесса)
            Task.Factory.StartNew(LoadApiPlugins, TaskCreationOptions.LongRunning).ExecuteWithMessagePumping(mainThreadDispatcher);
        }
        
        public bool ModelsCreated { get; private set; } = false;

        /// <summary>
        /// A token already cancelled makes this a no-op. Before the first load, it only arms the
        /// skip flag. After it, queues are cleared and the hosting services and subscription are
        /// disposed and nulled, while in-process plugins keep running.
        /// </summary>
        public void SuspendPluginHosting(CancellationToken token)
        {
            lock (syncObj)
            {
                if (disposed || token.IsCancellationRequested)
                    return;

                // The plugins have not been loaded yet: the initial loading is to be skipped.
                if (!initialApiPluginsLoadingCompleted)
                {
                    skipInitialApiPluginsLoading = true;
                    return;
                }

                ApiLog.Debug("Unloading plugins...");

                waitingForLicensePlugins.Clear();
                waitingForLoadPlugins.Clear();

                hostingService?.Dispose();
                startingService?.Dispose();
                rmsConnectionSubscription?.Dispose();

                hostingService = null;
                startingService = null;
                rmsConnectionSubscription = null;
            }
        }

        /// <summary>
        /// Expects both services to be null, as SuspendPluginHosting leaves them. For example, a
        /// second Resume after a completed reload finds a service created by LoadApiPlugins and
        /// throws.
        /// </summary>
        public void ResumePluginHosting(CancellationToken token)
        {
            lock (syncObj)
            {
                if (disposed || token.IsCancellationRequested)
                    return;

                if (hostingService != null)
                    throw new InvalidOperationException("HostingService is initialized.");

                if (startingService != null)
                    throw new InvalidOperationException("StartingService is initialized.");

                // Resuming before the first load just clears the skip flag, so the pending initial
                // LoadApiPlugins pass proceeds normally.
                if (!initialApiPluginsLoadingCompleted)
                {
                    skipInitialApiPluginsLoading = false;
                    return;
                }

                ApiLog.Debug("Reloading plugins...");

                // Metadata comes from storage rather than a fresh Search. The nested calls take
                // syncObj again, which Monitor allows on the same thread.
                SetApiPlugins(Storage.GetAllPluginsMetadata());
                LoadApiPlugins();
            }
        }

        /// <summary>
        /// Names already waiting for load or license are dropped, and the rest are matched by name
        /// against stored metadata. For example, {A, B, X} with A waiting for license and X unknown
        /// to storage queues only B.
        /// </summary>
        public void StartPlugins(IReadOnlyCollection<string> pluginNames)
        {
            if (pluginNames == null)
                throw new ArgumentNullException(nameof(pluginNames));

            lock (syncObj)
            {
                if (disposed)
                    return;

                ApiLog.Debug($"StartPlugins: called for {pluginNames.Count} plugins: {pluginNames.Join(", ")}");

                var notWaitingPluginNames = pluginNames.Except(waitingForLoadPlugins.Concat(waitingForLicensePlugins).Select(p => p.Name)).ToList();
                if (notWaitingPluginNames.Count != pluginNames.Count)
                {
                    if (waitingForLoadPlugins.Any())
                        ApiLog.Debug($"There are {waitingForLoadPlugins.Count} plugins already waiting for load: {waitingForLoadPlugins.Join(", ", p => p.Name)}");
                    if (waitingForLicensePlugins.Any())
                        ApiLog.Debug($"There are {waitingForLicensePlugins.Count} plugins already waiting for license: {waitingForLicensePlugins.Join(", ", p => p.Name)}");
                    pluginNames = notWaitingPluginNames;
                }

                var (supportedPlugins, unsupportedPlugins) = FilterUnsupportedPlugins(
                    Storage.GetAllPluginsMetadata().Join(pluginNames, m => m.Name, name => name, (plugin, _) => plugin), false);

                DumpUnsupportedPlugins(unsupportedPlugins);

                waitingForLoadPlugins.AddRange(supportedPlugins);

                LoadApiPlugins();
            }
        }

        /// <summary>
        /// Plugins still starting are waited for before the hosting service stops them. They are
        /// then removed from both waiting collections, so a later license retry cannot restart
        /// them.
        /// </summary>
        public void StopPlugins(IReadOnlyCollection<string> pluginNames)
        {
            if (pluginNames == null)
                throw new ArgumentNullException(nameof(pluginNames));

            lock (syncObj)
            {
                if (disposed)
                    return;

                ApiLog.Debug($"StopPlugins: called for {pluginNames.Count} plugins: {pluginNames.Join(", ")}");

                startingService?.WaitStartingPlugins(pluginNames);
                hostingService?.StopPlugins(pluginNames);

                waitingForLicensePlugins.RemoveWhere(p => pluginNames.Contains(p.Name));
                waitingForLoadPlugins.RemoveAll(p => pluginNames.Contains(p.Name));
            }
        }

        /// <summary>
        /// Only refreshes the metadata cache. The returned list is discarded and nothing is loaded
        /// or stopped.
        /// </summary>
        public void RescanPlugins()
        {
            ApiLog.Debug("RescanPlugins called");
            Search();
        }

        public void Dispose()
        {
            ApplicationStoppingHandle();
        }

        /// <summary>
        /// The disposed flag makes this idempotent. Hosting is torn down before the in-process
        /// plugins are disposed, and the flag turns every later locked entry point into a no-op.
        /// </summary>
        private void ApplicationStoppingHandle()
        {
            lock (syncObj)
            {
                if (disposed)
                    return;

                hostingService?.Dispose();
                startingService?.Dispose();
                rmsConnectionSubscription?.Dispose();

                rmsConnectionSubscription = null;

                inProcPluginsWithVersion.Keys.ForEach(plugin => plugin.Dispose());

                disposed = true;
            }
        }

        /// <summary>
        /// The table is always logged. Telemetry tags and the clearing of the static signature and
        /// license results happen only when an activity was started.
        /// </summary>
        private static void DumpPluginsMetadata(string title, IEnumerable<PluginMetadata> plugins)
        {
            using var activity = BrarovoActivity.TryStartActivity("brarovo.dump_plugins_metadata", true)
                ?.SetTag("code.function", nameof(DumpPluginsMetadata))
                .SetTag("brarovo.component", "plugin");

            var sb = new StringBuilder(title).AppendLine().AppendFormat("  {0,-38} {1,-3} {2,5} {3,-9} {4,-12} {5,-48} {6}", "Name", "Api", "Flags", "License", "Version", "Assembly", "Type").AppendLine();

            // OrderBy on a bool puts false first, so "No" plugins come before api plugins, each
            // group sorted by name.
            var pluginsArray = plugins.OrderBy(plugin => plugin.ApiVersion != "No").ThenBy(plugin => plugin.Name).ToArray();

            // Keyed by plugin name, so each version is read from disk once for the table.
            var pluginVersions = pluginsArray.ToDictionary(plugin => plugin.Name, GetFileVersion);
            
            // Fixed-width columns line up under the header. Flags is "S" for single-instance
            // plugins and blank otherwise.
            foreach (var plugin in pluginsArray)
                sb.AppendFormat("  {0,-38} {1,-3} {2,5} {3,-9} {4,-12} {5,-48} {6}", plugin.Name, plugin.ApiVersion, plugin.IsSingleInstance ? "S" : string.Empty, plugin.ModuleId, pluginVersions[plugin.Name], plugin.FileName, plugin.TypeName).AppendLine();

            sb.AppendLine().AppendLine("Flags:").AppendLine("  S = single instance [within the terminal group], plugin will start on main cash only");

            Log.Debug(sb);

            if (activity == null)
                return;

            activity.SetTag("brarovo.plugins_count", pluginsArray.Length);
            
            var (policyLevel, hasPortalKey) = SignatureChecker.GetValidationState();
            activity.SetTag("brarovo.plugin.validation.policy", policyLevel?.ToString() ?? "not_received");
            activity.SetTag("brarovo.plugin.validation.portal_key_present", hasPortalKey);

            var signatureResults = SignatureChecker.SignatureResults;
            foreach (var plugin in pluginsArray)
            {
                var fileFullPath = GetPluginFileFullPath(plugin);

                var pluginTags = new ActivityTagsCollection
                {
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.api_version", plugin.ApiVersion },
                    { "brarovo.plugin.is_single_instance", plugin.IsSingleInstance },
                    { "brarovo.plugin.module_id", plugin.ModuleId?.ToString() ?? "" },
                    { "brarovo.plugin.version", GetFileVersion(plugin) },
                    { "brarovo.plugin.assembly", plugin.FileName },
                    { "brarovo.plugin.type", plugin.TypeName }
                };
                // The file size is added only when the file exists, so a missing assembly simply
                // lacks that tag.
                if (File.Exists(fileFullPath))
                    pluginTags["brarovo.plugin.file_size_bytes"] = new FileInfo(fileFullPath).Length;

                // A signature result exists only for plugins that have been checked.
                if (signatureResults.TryGetValue(plugin.Name, out var signatureResult))
                {
                    pluginTags["brarovo.plugin.signature_status"] = signatureResult.Status.ToString();
                    pluginTags["brarovo.plugin.signature_check_time_ms"] = signatureResult.ElapsedMs;
                    if (!string.IsNullOrEmpty(signatureResult.Description))
                        pluginTags["brarovo.plugin.signature_check_description"] = signatureResult.Description;
                }

                if (PluginLicenseStatuses.TryGetValue(plugin.Name, out var licenseStatus))
                    pluginTags["brarovo.plugin.license_status"] = licenseStatus;

                activity.AddEvent(new ActivityEvent("brarovo.plugin.dumped", DateTimeOffset.UtcNow, pluginTags));
            }

            // Clearing both stores makes each dump report only the checks and license results
            // since the previous dump.
            signatureResults.Clear();
            PluginLicenseStatuses.Clear();
        }

        /// <summary>
        /// Returns an empty string when the assembly file is missing.
        /// </summary>
        private static string GetFileVersion(PluginMetadata plugin)
        {
            var file = Path.Combine(PluginsDirectory.FullName, plugin.Name, plugin.FileName);
            return File.Exists(file) ? FileVersionInfo.GetVersionInfo(file).FileVersion : "";
        }

        /// <summary>
        /// Assemblies placed directly in the plugins root are never scanned, because Search only
        /// looks at subdirectories. They are only logged here.
        /// </summary>
        private static void DumpMisplacedAssemblies()
        {
            var strayFiles = DirectoryInfoExtensions.GetFilesOrEmpty(PluginsDirectory, DllSearchPattern);
            if (strayFiles.IsEmpty())
                return;

            Log.WarnFormat("Following assemblies are located in the root of plugins folder and will be ignored: {0}", strayFiles.Join(", ", file => file.Name));
        }

        /// <summary>
        /// An instance method because it also reports emptyPluginDirs from the last Search.
        /// </summary>
        private void DumpUnsupportedPlugins(IReadOnlyCollection<PluginMetadata> plugins)
        {
            if (plugins == null)
                throw new ArgumentNullException(nameof(plugins));

            if (plugins.Any())
                Log.Warn($"Following {plugins.Count} plugins cannot be loaded, because they require unsupported api versions: {plugins.Join(", ", m => m.Name + " (" + m.ApiVersion + ")")}");

            if (emptyPluginDirs.Any())
                Log.Warn($"Following {emptyPluginDirs.Count} plugins cannot be loaded, because their directories scanning has failed: {emptyPluginDirs.Join(", ")}");
        }

        private static void DumpPluginsBlockedByZone(IReadOnlyCollection<PluginMetadata> newMetadata)
        {
            // Files whose zone resolves to Internet or Untrusted are reported. They are not
            // removed from the metadata Search returns.
            var blockedPlugins = newMetadata
                .Where(m => Zone.CreateFromUrl(GetPluginFileFullPath(m)).SecurityZone.In(SecurityZone.Internet, SecurityZone.Untrusted))
                .Select(m => m.Name).ToList();
            if (blockedPlugins.IsEmpty())
                return;

            Log.Warn($"Following plugins are blocked by security zone: {blockedPlugins.Join(", ")}. If you trust their sources, unblock files by clicking “Unblock” button on the bottom of the Explorer's file properties window.");

            var formatString = blockedPlugins.Count == 1 ? CashServerLocalResources.CannotLoadPluginDueToUntrustedSecurityZone : CashServerLocalResources.CannotLoadPluginsDueToUntrustedSecurityZone;
            var name = blockedPlugins.Count == 1 ? blockedPlugins.Single() : blockedPlugins.Join(", ");
            var message = string.Format(formatString, name);
            ServiceFactory.Instance.Messages.AddErrorMessage(message, MessagesResources.FrontApi);
        }

        /// <summary>
        /// With allowNoApiPlugins true, "No" counts as supported. With it false, "No" fails unless
        /// the version check itself accepts it. The &amp;&amp; binds tighter than ||.
        /// </summary>
        private static (IReadOnlyCollection<PluginMetadata> supportedPlugins, IReadOnlyCollection<PluginMetadata> unsupportedPlugins) FilterUnsupportedPlugins(IEnumerable<PluginMetadata> plugins, bool allowNoApiPlugins)
        {
            if (plugins == null)
                throw new ArgumentNullException(nameof(plugins));

            // Forces the ApiVersion class constructor to run before
            // ApiVersionBase.IsSupportedApiVersion is consulted.
            RuntimeHelpers.RunClassConstructor(typeof(IxteMex.Api.Common.ApiVersion).TypeHandle);

            var (supportedPlugins, unsupportedPlugins) = plugins.Split(m => ApiVersionBase.IsSupportedApiVersion(m.ApiVersion) || allowNoApiPlugins && m.ApiVersion == "No");

            return (supportedPlugins, unsupportedPlugins);
        }

        private static EntitiesStorage Storage
        {
            get { return ((EntitiesManager)ServiceFactory.Instance.EntitiesManager).Storage; }
        }

        /// <summary>
        /// The path is built as plugins root, then plugin name, then the file name from the
        /// manifest. It matches the path GetFileVersion builds.
        /// </summary>
        private static string GetPluginFileFullPath(PluginMetadata metadata)
        {
            var fileFullPath = Path.Combine(PluginsDirectory.FullName, metadata.Name, metadata.FileName);
            return fileFullPath;
        }
    }
}
