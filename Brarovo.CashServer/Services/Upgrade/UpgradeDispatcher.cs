/*
 * Coordinates server upgrade work under a single lock. When the stored upgrade settings change, it
 * passes them to the installer downloader and refreshes the front notifier. On upgrade status
 * transitions, it suspends or resumes plugins, locks the UI, and shows or removes a status bar
 * item. The constructor subscribes to settings changes and then runs one synchronization itself.
 * After Dispose, both handlers return without doing anything.
 */
namespace Brarovo.CashServer.Services.Upgrade;

using System;
using Brarovo.CashServer.Data.Upgrade;
using IxteMex.Common.Ui.MvcFramework;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services;
using IxteMex.Localization.Resources;

/// <summary>
/// A central server-locked logic dispatcher for upgrade-related tasks.
/// </summary>
internal sealed class UpgradeDispatcher : IDisposable
{
    /// <summary>
    /// Set only at the end of Dispose; each entry point checks it under syncObj.
    /// </summary>
    private bool disposed;

    private readonly ServerUpgradeSettingsContainer settingsContainer;

    private ServerUpgradeSettings settings;

    private FrontUpgradeStatusNotifier? frontStatusNotifier;

    private InstallerDownloader? installerDownloader;

    private IDisposable? settingsSubscription;

    private PluginsSuspendingHelper plugins;

    /// <summary>
    /// Created when the status enters WaitingForConditionsToBeMet and disposed when it leaves that
    /// status.
    /// </summary>
    private IStatusBarItem? statusBarItem;

    private static readonly ILog Log = LogFactory.Instance.GetLogger<UpgradeDispatcher>();

    private readonly object syncObj = new();

    /// <summary>
    /// Order matters: the downloader exists before the notifier that takes it, and the final
    /// explicit call applies the current settings without waiting for a change event.
    /// </summary>
    public UpgradeDispatcher()
    {
        Log.Debug("Initializing upgrade dispatcher...");

        // 1. Get initial settings.
        this.settingsContainer = Services.ServerEntities.GetSingleton<ServerUpgradeSettingsContainer>();
        this.settings = this.settingsContainer.Settings;

        // 2. Prepare services.
        this.installerDownloader = new InstallerDownloader();
        this.settingsSubscription = Services.ServerEntities.GetObserverableFor<ServerUpgradeSettingsContainer>()
            .Subscribe(_ => OnSettingsChanged());
        this.frontStatusNotifier = new FrontUpgradeStatusNotifier(this.settingsContainer, this.installerDownloader);

        // 3. Prepare plugins suspending helper.
        this.plugins = new PluginsSuspendingHelper();

        // 4. Perform initial synchronization.
        this.OnSettingsChanged();
    }

    public void Dispose()
    {
        lock (this.syncObj)
        {
            if (this.disposed)
            {
                return;
            }

            Log.Debug("Disposing upgrade dispatcher...");

            // Ending the subscription first stops further OnSettingsChanged callbacks; a callback
            // already waiting on the lock then sees disposed and returns.
            this.settingsSubscription!.Dispose();
            this.frontStatusNotifier!.Dispose();
            this.installerDownloader!.Dispose();

            Log.Debug("Disposed upgrade dispatcher");

            this.disposed = true;
        }
    }

    public void OnServerStatusChanged(ServerUpgradeStatus oldStatus, ServerUpgradeStatus newStatus)
    {
        lock (this.syncObj)
        {
            if (this.disposed)
            {
                return;
            }

            // Callers must report real transitions; equal statuses are rejected with an exception
            // rather than ignored.
            if (oldStatus == newStatus)
            {
                throw new ArgumentOutOfRangeException(nameof(newStatus), newStatus, "New status is equal to existing status");
            }

            // 1. Update plugins state.
            if (newStatus == ServerUpgradeStatus.WaitingForInstall)
            {
                // Plugins are suspended on entering WaitingForInstall and resumed only on leaving
                // it, so each suspend pairs with one resume.
                this.plugins.SuspendPlugins();
                // The UI lock event is raised both on entering and on leaving WaitingForInstall.
                Events.OnLockUI(null);
            }
            else if (oldStatus == ServerUpgradeStatus.WaitingForInstall)
            {
                this.plugins.ResumePlugins();
                Events.OnLockUI(null);
            }

            // 2. Update status bar state.
            if (newStatus == ServerUpgradeStatus.WaitingForConditionsToBeMet)
            {
                this.statusBarItem = Services.StatusBar.RegisterStatusBar(byte.MaxValue, 3.0);
                this.statusBarItem.ChangeStatus(UpdateProgressLocalResources.PreparingToUpgradeStatusBarMessage, false);
            }
            else if (oldStatus == ServerUpgradeStatus.WaitingForConditionsToBeMet)
            {
                // Precondition: the earlier move into WaitingForConditionsToBeMet went through
                // this method, which created the item.
                this.statusBarItem!.Dispose();
            }

            // 3. Notify the front about the status change.
            if (newStatus != ServerUpgradeStatus.Idle)
            {
                this.frontStatusNotifier!.Invalidate();
            }
        }
    }

    /// <summary>
    /// A method to be called when the server upgrade settings are updated.
    /// </summary>
    private void OnSettingsChanged()
    {
        lock (this.syncObj)
        {
            if (this.disposed)
            {
                return;
            }

            // Settings are re-read from the container; the subscription's event value is ignored.
            this.settings = this.settingsContainer.Settings;

            Log.Info($"Server upgrade settings: target version = {this.settings.TargetVersion ?? "<none>"}, " +
                $"rev = {this.settings.Revision}");

            // Runs under the same lock as status transitions, so downloader updates and status
            // handling never interleave.
            this.installerDownloader!.Update(this.settings);
            this.frontStatusNotifier!.Invalidate();
        }
    }

    /// <summary>
    /// Shorthand for the global service factory, which supplies the server entities and the status
    /// bar.
    /// </summary>
    private static IServiceFactory Services => ServiceFactory.Instance;
}
