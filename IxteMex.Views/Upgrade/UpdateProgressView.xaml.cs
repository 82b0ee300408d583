/*
 * Runs an update of the Front component from a view and shows its progress. When the view loads,
 * it needs an update context, set through SetContext or the property. It then starts the update
 * asynchronously, along with a one-second timer that shows the elapsed minutes and seconds. The
 * updater's status and progress events are passed to the UI thread, where they set the operation
 * text, version, progress bar and byte counts. Cancel pauses the update and asks for confirmation;
 * when the update returns, the timer stops and the exit command runs if it can.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Brarovo.Deployment;
using Brarovo.Deployment.Update;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.Utils;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;

namespace IxteMex.Views.Upgrade {
    public sealed partial class UpdateProgressView : View {
        /// <summary>
        /// Each view creates its own updater, and the constructor subscribes to its events once.
        /// </summary>
        private Updater Updater { get; } = new Updater(RmsComponentType.Front);

        public UpdateProgressView() {
            InitializeComponent();

            // The bar starts empty and moves only when an InstallingUpdate progress event arrives.
            progressBar.Value = 0;
            Loaded += UpdateProgressView_Loaded;

            // The updater reports from its download's threads; the handlers set the view's controls.
            Updater.UpdaterProgressChanged += (sender, e) => Dispatcher.Invoke(() => Updater_UpdaterProgressChanged(sender, e));
            // Invoke is synchronous, so the thread that raised the event waits until the UI has
            // been updated.
            Updater.UpdaterStatusChanged += (sender, e) => Dispatcher.Invoke(() => Updater_UpdaterStatusChanged(sender, e));

            // The timer belongs to the view's dispatcher, so its ticks run on the UI thread and
            // can write to the text box directly.
            TimerElapsed = new DispatcherTimer(DispatcherPriority.Normal)
                {Interval = TimeSpan.FromSeconds(1)};

            TimerElapsed.Tick += TimerElapsed_Tick;
        }

        /// <summary>
        /// Set when the update starts; each tick subtracts it from the current local time.
        /// </summary>
        private DateTime StartTime { get; set; }

        private DispatcherTimer TimerElapsed { get; set; }

        public DeploymentUpdateContext UpdateContext { get; set; }

        private void UpdateProgressView_Loaded(object sender, RoutedEventArgs e) {
            // Loading is what starts the update, so the context must be set before the view is
            // shown; otherwise this throws and nothing starts.
            if (UpdateContext == null) {
                throw new InvalidOperationException("Uri must be initialized before showing popup");
            }

            StartUpdateProcedure();
        }

        private void Updater_UpdaterStatusChanged(object sender, UpdaterStatusChangedEventArgs e) {
            // Idle and DownloadingFinished leave the display unchanged, Canceled and Error show a
            // message box, the other statuses set the operation text or the version, and an
            // unknown status throws.
            switch (e.UpdaterStatus) {
                case UpdaterStatusType.Idle:
                case UpdaterStatusType.DownloadingFinished:
                    break;
                case UpdaterStatusType.Paused:
                    SetOperationName(UpdateProgressLocalResources.PauseOperation);
                    break;
                case UpdaterStatusType.Canceled:
                    ShowWarning(UpdateProgressLocalResources.UpdateProcedureCanceled);
                    break;
                case UpdaterStatusType.Error:
                    ShowError(UpdateProgressLocalResources.ErrorDownloadingInstllerExecutable);
                    break;
                case UpdaterStatusType.Updating:
                    SetOperationName(UpdateProgressLocalResources.ExecutingInstaller);
                    break;
                case UpdaterStatusType.CheckingForUpdates:
                    SetOperationName(UpdateProgressLocalResources.RetrievingVersionInfo);
                    break;
                case UpdaterStatusType.SetVersion:
                    // The version is read from the updater itself, not from the event arguments.
                    SetVersion(Updater.Version);
                    break;
                case UpdaterStatusType.Downloading:
                    SetOperationName(UpdateProgressLocalResources.DownloadingExecutable);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void Updater_UpdaterProgressChanged(object sender, UpdaterProgressChangedEventArgs e) {
            // Every progress event sets whether the bar is indeterminate, before the operation
            // type is checked.
            SetMarqueeProgressView(e.IsIndeterminate);

            // Only InstallingUpdate carries byte counts to show; None is ignored and any other
            // value throws.
            switch (e.UpdaterOperation) {
                case UpdaterOperationType.None:
                    break;
                case UpdaterOperationType.InstallingUpdate:
                    SetDownloadInfo(e.ProgressInfo);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void TimerElapsed_Tick(object sender, EventArgs e) {
            SetElapsedTime(DateTime.Now - StartTime);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            // The user is asked only if the pause succeeded. If TryPause is true and the user
            // answers Yes, the update is cancelled; if TryPause is false, the question is skipped
            // and Resume is called, as it is when the user answers No.
            if (Updater.TryPause() && ShowYesNo(UpdateProgressLocalResources.CancelConfirmationMessage,
                    UpdateProgressLocalResources.CancelationWindowTitle)) {
                Updater.Cancel();
            } else {
                Updater.Resume();
            }
        }

        /// <summary>
        /// Stores the context and returns the view, so it can be configured and shown in one
        /// expression.
        /// </summary>
        public View SetContext(DeploymentUpdateContext context) {
            UpdateContext = context;
            return this;
        }

        #region Trivial methods

        private void ShowError(string message) {
            Controller.ViewManager.MessageBox.Show(message, CommonLocalResources.Error);
        }

        private void ShowWarning(string message) {
            Controller.ViewManager.MessageBox.Show(message, CommonLocalResources.Warning, MessageBoxButtons.Ok);
        }

        private bool ShowYesNo(string text, string title) {
            return Controller.ViewManager.MessageBox.Show(text, title, MessageBoxButtons.YesNo) == DialogResult.Yes;
        }

        #endregion Trivial methods

        #region View changers

        private void SetElapsedTime(TimeSpan elapsedTime) {
            // Shows only minutes and seconds, separated by the culture's time separator; hours are
            // dropped, so 1 h 2 min 5 s appears as 02:05.
            txtElapsedTime.Text =
                $"{elapsedTime.Minutes:00}{System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.TimeSeparator}{elapsedTime.Seconds:00}";
        }

        private void SetOperationName(string operationName) {
            txtCurrentOperation.Text = operationName;
        }

        private void SetVersion(string version) {
            txtVersion.Text = version;
        }

        private void SetMarqueeProgressView(bool marquee) {
            progressBar.IsIndeterminate = marquee;
        }

        private void SetDownloadInfo(DownloadProgressInfo dpi) {
            progressBar.Value = dpi.PercentageCompleted;

            // N0 adds group separators and no decimals, e.g. 1234567 shows as 1,234,567 in an
            // English culture.
            txtUpdateSize.Text = dpi.TotalBytesToDownload.ToString("N0");
            txtDownloadedBytes.Text = dpi.TotalBytesDownloaded.ToString("N0");
        }

        #endregion View changers

        #region Async methods

        /// <summary>
        /// Called from the Loaded handler. The await resumes on the UI thread, so the code after it
        /// can show a message box and close the view.
        /// </summary>
        private async void StartUpdateProcedure() {
            StartTime = DateTime.Now;
            TimerElapsed.Start();

            // A false result with status Idle means no update was found. Cancel and error statuses
            // already showed their own message, so they are not reported again.
            if (!(await Updater.UpdateAsync(UpdateContext)) && Updater.Status == UpdaterStatusType.Idle) {
                ShowError(UpdateProgressLocalResources.UpdateVersionNotFound);
            }

            // Runs after every completed UpdateAsync call, whether an update was found or not.
            StopUpdateProcedure();
        }

        private void StopUpdateProcedure() {
            TimerElapsed.Stop();

            // Exit runs only when the command allows it for this view; otherwise the view stays
            // open with its timer stopped.
            if (ExitCommand.CanExecute(null, this)) {
                ExitCommand.Execute(null, this);
            }
        }

        #endregion Async methods
    }
}
