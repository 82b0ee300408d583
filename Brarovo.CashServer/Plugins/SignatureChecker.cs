/*
 * Decides whether a plugin assembly may load and records each outcome, with its timing, in
 * SignatureResults under the plugin name. Plugins that are special or have a restricted module id
 * must carry exactly one Authenticode signature that verifies against one of the licensing
 * service's RSA keys. Other plugins with a module id go through binding-token validation, and the
 * current policy level then allows or blocks any failure. Policy, portal keys and the injected
 * services are shared static state guarded by InitLock. InitializeBindingValidation must run
 * before any check, and the Update/TryRestore methods supply the policy and keys that later checks
 * read as one snapshot.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using log4net;
using Newtonsoft.Json;
using Brarovo.CashServer.Plugins.BindingValidation;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Windows.PortableExecutable;
using ApiLogFactory = Brarovo.Framework.Common.LogFactory;

namespace Brarovo.CashServer.Plugins
{
    internal static class SignatureChecker
    {
        /// <summary>
        /// CheckSignature is handed whichever logger fits the entry point: ApiLog for
        /// VerifyApiPlugin and Log for VerifyNoApiPlugin.
        /// </summary>
        private static readonly ILog ApiLog = ApiLogFactory.Instance.GetLogger(typeof(global::IxteMex.Api.Common.ServiceProviderFactory));
        private static readonly ILog Log = ApiLogFactory.Instance.GetLogger(typeof(PluginsManager));

        /// <summary>
        /// Guards the validator, key store and licensing references, PluginValidationPolicy and the
        /// ValidationFailures list, so readers never see a policy paired with the key state of
        /// another update.
        /// </summary>
        private static readonly object InitLock = new object();

        /// <summary>
        /// If the licensing service reports this module present, checks are bypassed: binding
        /// validation is skipped, and a missing or non-matching signature is accepted.
        /// </summary>
        private const int PluginDeveloperModuleId = 21009108;

        private static BindingTokenValidator bindingTokenValidator;
        private static PortalKeyStore portalKeyStore;
        private static ILicensingService licensingService;

        // Policy is updated by RMS.
        // Null = not yet received (cold start). Any value from RMS (including None) is accepted.
        internal static PluginValidationPolicyLevel? PluginValidationPolicy;

        // Modules that are verified by digital signature instead of a binding token.
        private static readonly IReadOnlyCollection<int> RestrictedModuleIds = new HashSet<int>
        {
            400, 1600, 10000, 1501,
            21009501,
            21011801,
            2050,
            13550,
            21015301,
            21015901,
            21017418,
            21019701,
            21019818,
            21020418,
            21020901,
            21005008,
            21005818,
            21007008,
            21007308,
            21008008,
            21008918,
            21009808,
            21010208,
            21011218,
            21011308,
            21011408,
            21012008,
            21012508,
            21013008,
            21013108,
            21015508,
            21015608,
            21015708,
            21016008,
            21016118,
            21016818,
            21016908,
            21017508,
            21017608,
            21017808,
            21018008,
            21018108,
            21018208,
            21018308,
            21018718,
            21019218,
            21019618,
            21020018,
            21020118,
            21020718,
            21020818,
            21021008,
            36021108,
            21022307,
            21022608,
            21023018,
            21023808,
            21023901,
            21024008,
            21024108,
            21024208,
            21024301,
            21024401,
            21024501,
            21024608,
            21024701,
            21024908,
            21025001,
            21025308,
            21025501,
            21025601,
            21025701,
            21025901,
            21026008,
            21026301,
            21031508,
            21032201,
            21032001,
            21038901,
            21038801,
            21039918,
            31026201
        };

        /// <summary>
        /// Routing works like this: with no module id (and not special) the plugin is rejected with
        /// status None. A module id outside RestrictedModuleIds takes the binding-token path.
        /// Special plugins and restricted ids such as 400 take the signature path.
        /// </summary>
        public static bool VerifyApiPlugin(PluginMetadata plugin, string assemblyPath)
        {
            if (plugin == null)
            {
                throw new ArgumentNullException(nameof(plugin));
            }

            // Special plugins skip the module-id requirement and always take the signature path,
            // even when they have an id.
            bool isSpecialPlugin = IxteMex.Api.Licensing.LicensingHelper.IsSpecialPlugin(plugin.Name);

            if (!isSpecialPlugin && !plugin.ModuleId.HasValue)
            {
                ApiLog.WarnFormat("Cannot load “{0}”, because “{1}” doesn't have LicenseModuleId", plugin.Name, plugin.TypeName);
                SignatureResults[plugin.Name] = new PluginSignatureResult(SignatureCheckStatus.None, "No LicenseModuleId", 0);
                return false;
            }

            if (!isSpecialPlugin && plugin.ModuleId.HasValue && !RestrictedModuleIds.Contains(plugin.ModuleId.Value))
            {
                return CheckBindingToken(plugin, assemblyPath);
            }

            return CheckSignature(plugin, assemblyPath, ApiLog);
        }

        /// <summary>
        /// Ignores the module id entirely, so every plugin loaded here needs a valid signature
        /// unless developer mode applies.
        /// </summary>
        public static bool VerifyNoApiPlugin(PluginMetadata plugin, string assemblyPath)
        {
            if (plugin == null)
            {
                throw new ArgumentNullException(nameof(plugin));
            }

            return CheckSignature(plugin, assemblyPath, Log);
        }

        /// <summary>
        /// Only these four exception types become a logged null, which CheckSignature records as
        /// status None. Any other exception propagates to the caller.
        /// </summary>
        private static PeFile TryLoad(string filePath, string pluginName, ILog log)
        {
            try
            {
                return new PeFile(filePath);
            }
            catch (InvalidOperationException e)
            {
                log.ErrorFormat("Signature checking failed for plugin “{0}”: {1}", pluginName, e);
            }
            catch (IOException e)
            {
                log.ErrorFormat("Signature checking failed for plugin “{0}”: {1}", pluginName, e);
            }
            catch (ArithmeticException e)
            {
                log.ErrorFormat("Signature checking failed for plugin “{0}”: {1}", pluginName, e);
            }
            catch (NotSupportedException e)
            {
                log.ErrorFormat("Signature checking failed for plugin “{0}”: {1}", pluginName, e);
            }

            return null;
        }

        /// <summary>
        /// Both check paths throw InvalidOperationException while licensingService is null, so this
        /// must run first. A later call replaces all three references together under the lock.
        /// </summary>
        internal static void InitializeBindingValidation(BindingTokenValidator validator, PortalKeyStore keyStore, ILicensingService licensing)
        {
            if (validator == null)
            {
                throw new ArgumentNullException(nameof(validator));
            }

            if (keyStore == null)
            {
                throw new ArgumentNullException(nameof(keyStore));
            }

            if (licensing == null)
            {
                throw new ArgumentNullException(nameof(licensing));
            }

            lock (InitLock)
            {
                bindingTokenValidator = validator;
                licensingService = licensing;
                portalKeyStore = keyStore;
            }
        }

        // Returns true if the key was successfully registered (i.e. the caller should persist it).
        internal static bool UpdateBindingValidationData(ICollection<PluginValidationPublicKey> publicKeys, PluginValidationPolicyLevel? policy)
        {
            // Non-empty keys are loaded into the store. A null or empty list clears keys the store
            // already holds, and the policy is overwritten in every case, including with null,
            // which puts checks back into cold-start soft mode.
            lock (InitLock)
            {
                bool keyCachedSuccessfully = false;

                if (publicKeys != null && publicKeys.Count > 0)
                {
                    if (portalKeyStore == null)
                    {
                        ApiLog.Warn("Plugin validation: portal key store is not initialized, key not loaded.");
                    }
                    else
                    {
                        // Only the out flag matters here: it becomes the return value that tells
                        // the caller whether to persist the keys.
                        portalKeyStore.TryLoadFromServer(publicKeys, out keyCachedSuccessfully);
                    }
                }
                else if (portalKeyStore?.HasKey == true)
                {
                    // RMS explicitly cleared keys — stop trusting previously loaded ones.
                    portalKeyStore.Clear();
                    // Reached only when a store exists and holds a key. With no key held, a null
                    // or empty list changes nothing in the store.
                    ApiLog.Info("Plugin validation: portal public keys cleared (not provided by RMS).");
                }

                // Policy is set even when key is absent.
                PluginValidationPolicy = policy;

                // False whenever no keys were supplied, the store is missing or the store did not
                // cache them.
                return keyCachedSuccessfully;
            }
        }

        /// <summary>
        /// Fills in state, for example from persisted data, only while neither a policy nor a key
        /// is present. Check and update happen under one lock, and the nested lock in
        /// UpdateBindingValidationData is re-entered by the same thread.
        /// </summary>
        internal static bool TryRestoreValidationDataIfAbsent(ICollection<PluginValidationPublicKey> publicKeys, PluginValidationPolicyLevel? policy)
        {
            lock (InitLock)
            {
                if (PluginValidationPolicy.HasValue || portalKeyStore?.HasKey == true)
                {
                    return false;
                }

                UpdateBindingValidationData(publicKeys, policy);
                // True means the update ran, whether or not the keys themselves loaded.
                return true;
            }
        }

        internal static bool HasValidationData
        {
            get
            {
                lock (InitLock)
                {
                    // A received policy counts even when it is None, so this turns true as soon as
                    // any policy arrives, with or without keys.
                    return PluginValidationPolicy.HasValue || portalKeyStore?.HasKey == true;
                }
            }
        }

        // Returns a consistent snapshot of (policy, hasKey) under a single lock acquisition.
        internal static (PluginValidationPolicyLevel? policy, bool hasKey) GetValidationState()
        {
            lock (InitLock)
            {
                return (PluginValidationPolicy, portalKeyStore?.HasKey == true);
            }
        }

        // Returns (policy, keys) under a single lock acquisition.
        internal static (PluginValidationPolicyLevel? policy, IReadOnlyDictionary<string, ECParameters> keys) GetValidationSnapshot()
        {
            lock (InitLock)
            {
                // The keys are null when the store was never initialized; CheckBindingToken treats
                // that the same as an empty set.
                return (PluginValidationPolicy, portalKeyStore?.Snapshot());
            }
        }

        internal static IReadOnlyCollection<PluginValidationPublicKey> GetValidKeysForCache()
        {
            lock (InitLock)
            {
                // Null when the store is not initialized.
                return portalKeyStore?.ValidKeysSnapshot();
            }
        }

        /// <summary>
        /// Output is deterministic. Null entries and blank Data are dropped, a null Name becomes
        /// "", and entries are sorted ordinally by Name, then Data. For example, {null,"b"} and
        /// {"a","c"} in any order give [{"Name":"","Data":"b"},{"Name":"a","Data":"c"}], so equal
        /// key sets serialize to equal strings.
        /// </summary>
        internal static string SerializePublicKeys(IEnumerable<PluginValidationPublicKey> keys)
        {
            if (keys == null)
            {
                return null;
            }

            var normalized = keys
                .Where(k => k != null && !string.IsNullOrWhiteSpace(k.Data))
                .OrderBy(k => k.Name ?? string.Empty, StringComparer.Ordinal)
                .ThenBy(k => k.Data, StringComparer.Ordinal)
                .Select(k => new CachedPublicKeyEntry
                {
                    Name = k.Name ?? string.Empty,
                    Data = k.Data
                })
                .ToList();

            // Null rather than "[]" when nothing remains, matching what DeserializePublicKeys
            // returns for blank input.
            return normalized.Count == 0 ? null : JsonConvert.SerializeObject(normalized);
        }

        internal static List<PluginValidationPublicKey> DeserializePublicKeys(string value)
        {
            // Null results come from blank input, the JSON literal null or malformed JSON (caught
            // below). Callers cannot tell these cases apart.
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            try
            {
                var entries = JsonConvert.DeserializeObject<List<CachedPublicKeyEntry>>(value);
                if (entries == null)
                {
                    return null;
                }

                var keys = new List<PluginValidationPublicKey>();
                foreach (var entry in entries)
                {
                    // Names come back exactly as stored, so a null name saved as "" returns as "".
                    keys.Add(new PluginValidationPublicKey(entry.Data)
                    {
                        Name = entry.Name
                    });
                }

                return keys;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// The field names are the persisted JSON keys. Renaming one makes previously stored
        /// strings deserialize with that field null.
        /// </summary>
        private sealed class CachedPublicKeyEntry
        {
            public string Name;
            public string Data;
        }

        /// <summary>
        /// IsBlocked is true only for Strict-policy failures. Notification failures are recorded as
        /// not blocked.
        /// </summary>
        internal readonly record struct PluginValidationFailure(string Name, string Reason, bool IsBlocked);

        // Validation failures buffered for the UI; IsBlocked is set for Strict-policy failures.
        internal static readonly List<PluginValidationFailure> ValidationFailures = new();

        /// <summary>
        /// Timing is taken when the result is recorded, so it covers every step up to that
        /// decision. A null description is stored as an empty string.
        /// </summary>
        internal readonly struct PluginSignatureResult
        {
            public PluginSignatureResult(SignatureCheckStatus status, string description, double elapsedMs)
            {
                Status = status;
                Description = description ?? string.Empty;
                ElapsedMs = elapsedMs;
            }

            public SignatureCheckStatus Status { get; }
            public string Description { get; }
            public double ElapsedMs { get; }
        }

        /// <summary>
        /// None is the default value and means "not verified", not "rejected". Plugins with status
        /// None are sometimes allowed and sometimes refused, so only the bool returned by the
        /// checks decides loading.
        /// </summary>
        public enum SignatureCheckStatus { None = default, Valid, Invalid }

        /// <summary>
        /// Keyed by plugin name, so a later check of the same name overwrites the earlier result.
        /// It is a concurrent dictionary because writers here do not take InitLock.
        /// </summary>
        internal static readonly ConcurrentDictionary<string, PluginSignatureResult> SignatureResults = new();

        // Returns all buffered validation failures and clears the buffer.
        internal static List<PluginValidationFailure> TakeValidationFailures()
        {
            // Copying and clearing under one lock means a failure added concurrently lands either
            // in this result or in the next one, never in neither.
            lock (InitLock)
            {
                var result = new List<PluginValidationFailure>(ValidationFailures);
                ValidationFailures.Clear();
                return result;
            }
        }

        /// <summary>
        /// Steps run in a fixed order: initialization, developer-mode bypass, directory, then
        /// policy and key snapshot. Developer mode therefore wins over any policy, including
        /// Strict.
        /// </summary>
        private static bool CheckBindingToken(PluginMetadata plugin, string assemblyPath)
        {
            var sw = Stopwatch.StartNew();

            if (licensingService == null)
            {
                // The result is recorded before throwing, so callers inspecting SignatureResults
                // still see why this plugin failed.
                SignatureResults[plugin.Name] = new PluginSignatureResult(SignatureCheckStatus.Invalid, "Licensing service is not initialized", sw.Elapsed.TotalMilliseconds);
                throw new InvalidOperationException(nameof(InitializeBindingValidation) + " must be called before signature checks.");
            }

            if (licensingService.IsModulePresent(PluginDeveloperModuleId))
            {
                ApiLog.Info("Ignoring validation for '" + plugin.Name + "' (PluginDeveloper mode)");
                SignatureResults[plugin.Name] = new PluginSignatureResult(SignatureCheckStatus.Valid, "PluginDeveloper mode", sw.Elapsed.TotalMilliseconds);
                return true;
            }

            // GetDirectoryName returns null for a null path or a root path such as "C:\"; a bare
            // file name yields "" and continues.
            var pluginDir = Path.GetDirectoryName(assemblyPath);
            if (pluginDir == null)
            {
                ApiLog.Warn("Cannot determine plugin directory for '" + plugin.Name + "'");
                SignatureResults[plugin.Name] = new PluginSignatureResult(SignatureCheckStatus.None, "Cannot determine plugin directory", sw.Elapsed.TotalMilliseconds);
                return false;
            }

            // Policy and keys are read in one snapshot, so an update arriving mid-check cannot
            // pair a new policy with old keys.
            var (policy, portalKeys) = GetValidationSnapshot();

            // No policy received yet (cold start) — allow load.
            if (!policy.HasValue)
                return ApplyPolicyAction(plugin, sw, null, false, "Validation policy not received (soft mode)");

            // Validation explicitly off by RMS — skip validation but still report the result.
            if (policy == PluginValidationPolicyLevel.None)
                return ApplyPolicyAction(plugin, sw, policy, false, "Validation disabled by policy (none)");

            // With Strict policy and no keys, every binding-token plugin is blocked with this
            // reason and recorded with IsBlocked true.
            if (portalKeys == null || portalKeys.Count == 0)
                return ApplyPolicyAction(plugin, sw, policy, false, "No portal public key available");

            var result = ValidateBindingToken(plugin, pluginDir, portalKeys);
            return ApplyPolicyAction(plugin, sw, policy, result.IsValid, result.ErrorMessage);
        }

        /// <summary>
        /// Any exception from validation becomes a failed result, so the policy level decides the
        /// outcome instead of the exception ending the load. ModuleId.Value holds here because only
        /// plugins with an id reach this path.
        /// </summary>
        private static BindingValidationResult ValidateBindingToken(PluginMetadata plugin, string pluginDir, IReadOnlyDictionary<string, ECParameters> portalKeys)
        {
            try
            {
                return bindingTokenValidator.Validate(pluginDir, plugin.FileName, plugin.TypeName, plugin.ModuleId.Value, portalKeys);
            }
            catch (Exception ex)
            {
                ApiLog.Warn("Plugin '" + plugin.Name + "' binding validation failed with exception: " + ex.Message, ex);
                return BindingValidationResult.Fail("Validation error: " + ex.Message);
            }
        }

        /// <summary>
        /// A null policy allows the plugin with status None even when isValid is true. Otherwise a
        /// valid token gives Valid. On failure, Strict blocks and records, Notification allows and
        /// records, and LogOnly and None allow without recording.
        /// </summary>
        internal static bool ApplyPolicyAction(PluginMetadata plugin, Stopwatch sw, PluginValidationPolicyLevel? policyLevel, bool isValid, string failReason)
        {
            // Policy not yet received — cold start, soft-allow.
            if (policyLevel == null)
            {
                ApiLog.Info("Plugin '" + plugin.Name + "' validation skipped (policy not received, soft mode): " + failReason);
                return Allow(plugin, sw, SignatureCheckStatus.None, failReason ?? "Validation policy not received");
            }

            if (isValid)
            {
                // ModuleId.Value throws InvalidOperationException for a plugin without an id. Both
                // callers here guarantee one.
                ApiLog.Info("Plugin '" + plugin.Name + "' binding validation passed (moduleId=" + plugin.ModuleId.Value + ")");
                return Allow(plugin, sw, SignatureCheckStatus.Valid, "Binding validation passed");
            }

            // Not valid — check policy action.
            var reason = failReason ?? "Binding validation failed";
            switch (policyLevel.Value)
            {
                case PluginValidationPolicyLevel.Strict:
                    // ValidationFailures is a plain List shared with TakeValidationFailures, so
                    // every append takes InitLock.
                    lock (InitLock) ValidationFailures.Add(new PluginValidationFailure(plugin.Name, reason, IsBlocked: true));
                    ApiLog.Warn("Plugin '" + plugin.Name + "' blocked by policy: " + reason);
                    return Block(plugin, sw, reason);

                case PluginValidationPolicyLevel.Notification:
                    lock (InitLock) ValidationFailures.Add(new PluginValidationFailure(plugin.Name, reason, IsBlocked: false));
                    ApiLog.Warn("Plugin '" + plugin.Name + "' unsigned: " + reason);
                    return Allow(plugin, sw, SignatureCheckStatus.None, reason);

                case PluginValidationPolicyLevel.LogOnly:
                    ApiLog.Warn("Plugin '" + plugin.Name + "' unsigned: " + reason);
                    return Allow(plugin, sw, SignatureCheckStatus.None, reason);

                case PluginValidationPolicyLevel.None:
                    ApiLog.Info("Plugin '" + plugin.Name + "' validation skipped (policy=none): " + reason);
                    return Allow(plugin, sw, SignatureCheckStatus.None, reason);

                default:
                    // Reached only by an enum value outside the declared members, for example an
                    // integer cast to PluginValidationPolicyLevel.
                    throw new ArgumentOutOfRangeException(nameof(policyLevel), policyLevel.Value, null);
            }
        }

        /// <summary>
        /// Records the outcome and its elapsed time, then reports the plugin as loadable, whatever
        /// status is stored.
        /// </summary>
        private static bool Allow(PluginMetadata plugin, Stopwatch sw, SignatureCheckStatus status, string description)
        {
            SignatureResults[plugin.Name] = new PluginSignatureResult(status, description, sw.Elapsed.TotalMilliseconds);
            return true;
        }

        private static bool Block(PluginMetadata plugin, Stopwatch sw, string description)
        {
            SignatureResults[plugin.Name] = new PluginSignatureResult(SignatureCheckStatus.Invalid, description, sw.Elapsed.TotalMilliseconds);
            return false;
        }

        /// <summary>
        /// Flow: load the PE file, require exactly one Authenticode entry, then try each licensing
        /// key in order until one verifies the file's hashable content. Developer mode rescues a
        /// missing or non-matching signature, but never multiple signatures.
        /// </summary>
        private static bool CheckSignature(PluginMetadata plugin, string assemblyPath, ILog log)
        {
            var sw = Stopwatch.StartNew();

            if (licensingService == null)
            {
                SignatureResults[plugin.Name] = new PluginSignatureResult(SignatureCheckStatus.Invalid, "Licensing service is not initialized", sw.Elapsed.TotalMilliseconds);
                throw new InvalidOperationException(nameof(InitializeBindingValidation) + " must be called before signature checks.");
            }

            PeFile file = TryLoad(assemblyPath, plugin.Name, log);
            if (file == null)
            {
                SignatureResults[plugin.Name] = new PluginSignatureResult(SignatureCheckStatus.None, "Cannot load PE file structure", sw.Elapsed.TotalMilliseconds);
                return false;
            }

            // Certificate entries of other types are ignored, so they neither satisfy nor break
            // the one-signature rule.
            var certificates = PeUtils.ReadCertificates(file).Where(c => c.CertificateType == CertificateType.Authenticode).ToList();
            byte[] sign;
            switch (certificates.Count)
            {
                // The guarded case must come before the plain case 0; in the other order it would
                // never be reached.
                case 0 when licensingService.IsModulePresent(PluginDeveloperModuleId):
                    log.InfoFormat("Ignoring absence of signature of “{0}”...", plugin.Name);
                    SignatureResults[plugin.Name] = new PluginSignatureResult(SignatureCheckStatus.Valid, "No Brarovo digital signature (PluginDeveloper mode)", sw.Elapsed.TotalMilliseconds);
                    return true;
                case 0:
                    log.WarnFormat("Cannot load “{0}”, because the file doesn't have special digital signature", plugin.Name);
                    SignatureResults[plugin.Name] = new PluginSignatureResult(SignatureCheckStatus.None, "No Brarovo digital signature", sw.Elapsed.TotalMilliseconds);
                    return false;
                case 1:
                    // The single entry's certificate data is used as the raw RSA signature checked
                    // below.
                    sign = certificates.Single().Certificate.ToArray();
                    break;
                default:
                    // Multiple signatures are rejected even in developer mode, because this case
                    // does not check for that module.
                    log.WarnFormat("Cannot load “{0}”, because the file has {1} signatures", plugin.Name, certificates.Count);
                    SignatureResults[plugin.Name] = new PluginSignatureResult(SignatureCheckStatus.Invalid, $"Multiple Brarovo signatures: {certificates.Count}", sw.Elapsed.TotalMilliseconds);
                    return false;
            }

            var keys = licensingService.GetCertificateKeys();
            // One provider serves every key; each FromXmlString call replaces the previous key
            // before verifying.
            using var provider = new RSACryptoServiceProvider();

            for (int i = 0; i < keys.Count; i++)
            {
                provider.FromXmlString(keys[i]);
                if (provider.VerifyData(PeUtils.GetHashableContent(file), sign, PeUtils.DefaultHashAlgorithmName, PeUtils.DefaultRsaSignaturePadding))
                {
                    // The key index is zero-based, so a match on the second key logs "#1".
                    log.InfoFormat("Signature of “{0}” matches to key #{1}", plugin.Name, i);
                    SignatureResults[plugin.Name] = new PluginSignatureResult(SignatureCheckStatus.Valid, $"Signature matches key #{i}", sw.Elapsed.TotalMilliseconds);
                    return true;
                }
            }

            if (licensingService.IsModulePresent(PluginDeveloperModuleId))
            {
                log.InfoFormat("Ignoring invalid signature of “{0}”...", plugin.Name);
                SignatureResults[plugin.Name] = new PluginSignatureResult(SignatureCheckStatus.Valid, "Invalid signature ignored (PluginDeveloper mode)", sw.Elapsed.TotalMilliseconds);
                return true;
            }

            // With an empty key list the loop never runs, giving "Invalid for all 0 key(s)" unless
            // developer mode accepted the plugin above.
            log.WarnFormat("Signature of “{0}” isn't valid for all {1} keys.", plugin.Name, keys.Count);
            SignatureResults[plugin.Name] = new PluginSignatureResult(SignatureCheckStatus.Invalid, $"Invalid for all {keys.Count} key(s)", sw.Elapsed.TotalMilliseconds);
            return false;
        }
    }
}
