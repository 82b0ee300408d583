/*
 * Builds a report of whether this terminal can be upgraded to a target version. The constructor
 * reads all plugin metadata once, precomputes the plugin summary and the list of legacy
 * unversioned plugins, and registers the check delegates. Calculate runs every check on a
 * thread-pool task, keeps non-null single results, appends the multi-result output, and derives
 * one overall status from those results together with installer download state, auto-update
 * availability, service mode and the view lock. Each result carries a severity, a text and the
 * name of the check that produced it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using log4net;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Plugins;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Data.Upgrade;
using Brarovo.Data;
using Brarovo.Deployment;
using Brarovo.Deployment.Update;
using Brarovo.Framework.Attributes.Debug;
using Brarovo.Framework.Common;
using IxteMex.Controllers.Core;
using JetBrains.Annotations;
using ServerUpgradeSettings = Brarovo.CashServer.Data.Upgrade.ServerUpgradeSettings;

namespace Brarovo.CashServer.Services.Upgrade {
  internal sealed class FrontUpgradeStatusChecker {
    private static readonly ILog Log = LogFactory.Instance.GetLogger<FrontUpgradeStatusChecker>();

    private static IServiceFactory Services => ServiceFactory.Instance;

    private static EntitiesStorage Storage => ((EntitiesManager)ServiceFactory.Instance.EntitiesManager).Storage;

    private readonly ITerminal terminal;

    /// <summary>
    /// Each single-result check returns null when it finds nothing to report; the array order set
    /// in the constructor is the order of results in the report.
    /// </summary>
    private readonly IReadOnlyCollection<Func<ServerUpgradeSettings, CheckResult>> singleResultCheckers;

    private readonly IReadOnlyCollection<Func<ServerUpgradeSettings, IReadOnlyCollection<CheckResult>>> multiResultCheckers;

    /// <summary>
    /// Holds only plugins with a real API version; entries marked "No" feed only the legacy 32-bit
    /// list.
    /// </summary>
    private readonly IReadOnlyCollection<PluginMetadata> pluginsMetadata;

    /// <summary>
    /// Comma-separated names, or an empty string when no listed legacy plugin is installed.
    /// </summary>
    private readonly string legacy32BitInProcPlugins;

    /// <summary>
    /// Read at each call, so Calculate sees download progress made after construction.
    /// </summary>
    private readonly Func<bool> isInstallerDownloaded;

    private readonly Func<string> tryGetApiVersionsFilePath;

    public FrontUpgradeStatusChecker(InstallerDownloader installerDownloader) {
      if(installerDownloader == null)
        throw new ArgumentNullException(nameof(installerDownloader));
      var allPluginsMetadata = Storage.GetAllPluginsMetadata();
      pluginsMetadata = allPluginsMetadata.Where(m => m.ApiVersion != "No").ToList();
      legacy32BitInProcPlugins = CheckLegacy32BitInProcPlugins(allPluginsMetadata);
      // Must run after pluginsMetadata is assigned because it reads that field; the result is
      // built once and returned by a lambda on every Calculate.
      var existingPlugins = CheckExistingPlugins();
      terminal = Services.LocalDevices.LocalTerminal;
      isInstallerDownloaded = () => installerDownloader.DownloadingCompleted;
      tryGetApiVersionsFilePath = installerDownloader.TryGetApiVersionsFilePath;
      singleResultCheckers = new Func<ServerUpgradeSettings, CheckResult>[] {
        CheckSystemReady,
        CheckCafeSessions,
        CheckUpdateQueue,
        CheckLockedFrontEntities,
        CheckIncompatiblePlugins,
        _ => existingPlugins,
        CheckBitness,
        installerDownloader.GetDownloadStatus
      };
      // Results of the external conditions tool are appended whole, without null filtering.
      multiResultCheckers = new Func<ServerUpgradeSettings, IReadOnlyCollection<CheckResult>>[] {
        _ => UpgradeConditionsCheckToolRunner.Check(installerDownloader.TryGetUpgradeConditionsCheckToolPath())
      };
    }

    public Task<TerminalUpgradeState> Calculate(ServerUpgradeSettings settings) {
      if(settings == null)
        throw new ArgumentNullException(nameof(settings));
      return Task.Run(() => {
        Log.Info($"Checking possibility to upgrade to version {settings.TargetVersion ?? "<none>"} (upgrade settings revision = {settings.Revision})");
        var revision = settings.Revision;
        var version = settings.TargetVersion;
        // ToList materializes once so every check runs exactly once per Calculate and the same
        // list feeds both the status and the report.
        var checkResults = singleResultCheckers
          .Select(check => check(settings))
          .Where(checkResult => checkResult != null)
          .Concat(multiResultCheckers.SelectMany(check => check(settings)))
          .ToList();
        var upgradeStatus = CalculateStatus(checkResults);
        // A fresh id is generated for each calculation and the timestamp is left at its default
        // value.
        var result = new TerminalUpgradeState(Guid.NewGuid(), terminal.ConvertTo(), upgradeStatus, default(DateTime), version, revision);
        result.CheckResults.AddRange(checkResults);
        return result;
      });
    }

    /// <summary>
    /// Rules are tried in order and the first match wins. Example: installer downloaded, only a
    /// WARNING that the troubleshooter service is stopped and the NORMAL plugin summary, and
    /// auto-update not possible gives READY_FOR_MANUAL; NORMAL and WARNING results never block.
    /// </summary>
    private TerminalUpgradeStatus CalculateStatus(IReadOnlyCollection<CheckResult> checkResults) {
      if(!isInstallerDownloaded())
        return TerminalUpgradeStatus.NOT_READY;
      if(checkResults.Any(x => x.Severity.In(ProblemSeverity.ERROR, ProblemSeverity.FATAL)))
        return TerminalUpgradeStatus.NOT_READY;
      if(!Deployment.Update.Updater.IsAutoUpdatePossible())
        return TerminalUpgradeStatus.READY_FOR_MANUAL;
      // Auto upgrade is offered as ready only outside service mode with an unlocked view;
      // otherwise it is reported as locked.
      if(!Services.Config.RunInServiceMode && !Controller.ViewManager.IsLockedForUpgrade)
        return TerminalUpgradeStatus.READY_FOR_AUTO;
      return TerminalUpgradeStatus.LOCKED_FOR_AUTO;
    }
 
    /// <summary>
    /// At most one result per call: a pending reboot is reported as an error and hides the service
    /// warning.
    /// </summary>
    private static CheckResult CheckSystemReady(ServerUpgradeSettings _) {
      if(InstallerHelper.IsSystemRebootPending)
        return new CheckResult(ProblemSeverity.ERROR,
          "System reboot is required. To install updates, restart your computer and run the application again.",
          nameof(CheckSystemReady));
      if(!Updater.IsAutoUpdatePossible())
        return new CheckResult(ProblemSeverity.WARNING,
          "braratroTroubleshooter service is stopped. Start the service to allow automatic updates.",
          nameof(CheckSystemReady));
      return null;
    }

    private static CheckResult CheckCafeSessions(ServerUpgradeSettings _) {
      // Only the first open session's number is reported, even when several are open.
      var notClosedSessions = Services.CafeSessions.GetNotClosedSessions().ToList();
      if(notClosedSessions.IsEmpty())
        return null;
      return new CheckResult(
        ProblemSeverity.ERROR,
        $"Cafe session #{notClosedSessions.First().Number} is open",
        nameof(CheckCafeSessions));
    }

    private static CheckResult CheckUpdateQueue(ServerUpgradeSettings _) {
      if(Services.CashServer.UpdateTasksQueueManager.IsEmpty)
        return null;
      return new CheckResult(ProblemSeverity.ERROR, "There are unsent data in the queue.", nameof(CheckUpdateQueue));
    }

    private CheckResult CheckExistingPlugins() {
      // Groups plugins by API version in key order, with sorted names per line. Example: A and C
      // on v1 and B on v2 produce "v1: A, C" and "v2: B" on separate lines.
      var details = pluginsMetadata.IsEmpty() ?
        "There are no plugins" :
        pluginsMetadata
          .GroupBy(m => m.ApiVersion)
          .OrderBy(g => g.Key)
          .Select(g => g.Key + ": " + g.Select(GetPluginName).OrderBy(name => name).Join(", "))
          .Join(Environment.NewLine);
      return new CheckResult(ProblemSeverity.NORMAL, details, nameof(CheckExistingPlugins));
    }

    [CanBeNull]
    private CheckResult CheckIncompatiblePlugins(ServerUpgradeSettings _) {
      // A missing path or unreadable file skips the check (null) instead of raising an error.
      var filePath = tryGetApiVersionsFilePath();
      if(string.IsNullOrEmpty(filePath))
        return null;
      var apiVersions = TryGetApiVersions(filePath)?.ToHashSetImplicit();
      if(apiVersions == null)
        return null;
      // Each line of the file is one accepted version, matched as an exact string. Example: lines
      // "v1" and "v2" make a plugin with "v3" incompatible, giving "There are 1 incompatible
      // v3-plugins: name".
      var incompatiblePlugins = pluginsMetadata.Where(m => !apiVersions.Contains(m.ApiVersion)).ToList();
      if(incompatiblePlugins.IsEmpty())
        return null;
      var incompatibleVersions = incompatiblePlugins.Select(m => m.ApiVersion).Distinct().Join(", ");
      var incompatiblePluginNames = incompatiblePlugins.Select(GetPluginName).Join(", ");
      var details = $"There are {incompatiblePlugins.Count} incompatible {incompatibleVersions}-plugins: {incompatiblePluginNames}";
      return new CheckResult(ProblemSeverity.ERROR, details, nameof(CheckIncompatiblePlugins));
    }

    /// <summary>
    /// Removes the prefix wherever it occurs in the name, not only at the start.
    /// </summary>
    private static string GetPluginName(PluginMetadata metadata) =>
      metadata.Name.Replace("IxteMex.Api.", string.Empty);

    [CanBeNull]
    private static IReadOnlyCollection<string> TryGetApiVersions([NotNull] string filePath) {
      if(filePath == null)
        throw new ArgumentNullException(nameof(filePath));
      // A missing file or directory returns null silently; other I/O, access or security failures
      // are logged and return null; any other exception propagates to Calculate.
      try {
        return File.ReadAllLines(filePath);
      } catch(Exception e) when(e is DirectoryNotFoundException || e is FileNotFoundException) {
        // Можно явно не проверять на существование директории или файла
        return null;
      } catch(Exception e) when(e is IOException || e is UnauthorizedAccessException || e is SecurityException) {
        Log.Warn($@"Cannot read api versions file {filePath}: {e.Message}");
        return null;
      }
    }

    /// <summary>
    /// Only unversioned plugins whose names match one of these entries exactly are collected.
    /// </summary>
    private static string CheckLegacy32BitInProcPlugins(IReadOnlyCollection<PluginMetadata> allPlugins) =>
      allPlugins
        .Where(m => m.ApiVersion == "No")
        .Select(m => m.Name)
        .Where(p => p.In(
          "PaymentSystem.Sbrf",
          "PaymentSystem.SmartSale",
          "PaymentSystem.Trpos",
          "Plugin.Front.Sbrf",
          "Plugin.Front.SmartSale",
          "Plugin.Front.Trpos"))
        .Join(", ");

    [CanBeNull]
    private CheckResult CheckBitness(ServerUpgradeSettings _) {
      // Reports only a 32-bit process on 64-bit Windows. Known legacy plugins make it a blocking
      // error; without them it is just a warning.
      if(!Environment.Is64BitOperatingSystem || Environment.Is64BitProcess)
        return null;
      if(!string.IsNullOrEmpty(legacy32BitInProcPlugins)) {
        var details = $"velvoBex works in 32-bit mode on 64-bit Windows, probably patched for legacy plugins: {legacy32BitInProcPlugins}";
        return new CheckResult(ProblemSeverity.ERROR, details, nameof(CheckBitness));
      }
      var details1 = $"velvoBex works in 32-bit mode on 64-bit Windows, probably patched";
      return new CheckResult(ProblemSeverity.WARNING, details1, nameof(CheckBitness));
    }

    [CanBeNull]
    private static CheckResult CheckLockedFrontEntities(ServerUpgradeSettings _) {
      // Any entry in the lock counts blocks the upgrade.
      if(Services.Locks.GetCurrentLocksCounts().IsEmpty())
        return null;
      return new CheckResult(ProblemSeverity.ERROR, "There are pending changes to be synced and saved", nameof(CheckLockedFrontEntities));
    }
  }
}
