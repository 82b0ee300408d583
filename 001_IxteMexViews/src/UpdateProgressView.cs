/*
 * Shows the progress of an update for the RmsComponentType.Front component. The constructor
 * creates the updater, subscribes to its status and progress events, and starts the update once
 * the view loads. A context must be supplied through SetContext or UpdateContext before loading,
 * because the Loaded handler will not start without one. Status events set the operation and
 * version text. On cancellation or errors they stop the one-second elapsed-time timer and run
 * ExitCommand before showing a message. Progress events switch the bar between marquee and
 * percentage mode and show byte counts for the executable download. The Cancel button pauses the
 * updater and asks the user before cancelling.
 */
namespace IxteMex.Views
{
  using System;
  using System.Globalization;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Threading;
  using Brarovo.Common;
  using Brarovo.Common.Deployment;
  using IxteMex.Controllers.Core;
  using IxteMex.Localization.Resources;
  using View = IxteMex.Common.Ui.MvcFramework.View;

  /// <summary>
  /// Interaction logic for UpdateProgressView.xaml
  /// </summary>
  public sealed partial class UpdateProgressView : View
  {
    private DateTime StartTime { get; set; }
    private DispatcherTimer TimerElapsed { get; set; }
    /// <summary>
    /// Built at field initialization with the product name of the current edition, so the
    /// constructor can subscribe to its events before any update starts.
    /// </summary>
    private readonly Updater updater = new Updater(RmsComponentType.Front, InstallerHelper.GetProductName(Edition.CurrentEdition));
    private Updater Updater
    {
      get
      {
        return updater;
      }
    }

    public DeploymentUpdateContext UpdateContext { get; set; }

    public UpdateProgressView()
    {
      InitializeComponent();

      progressBar.Value = 0;
      this.Loaded += UpdateProgressView_Loaded;
            
      Updater.UpdaterProgressChanged += Updater_UpdaterProgressChanged;
      Updater.UpdaterStatusChanged += Updater_UpdaterStatusChanged;

      // Ticks once a second on the dispatcher thread; it is only started in StartUpdateProcedure
      // and stopped in StopUpdateProcedure.
      TimerElapsed = new DispatcherTimer(DispatcherPriority.Normal) { Interval = TimeSpan.FromSeconds(1) };
      TimerElapsed.Tick += TimerElapsed_Tick;
    }

    private void UpdateProgressView_Loaded(object sender, RoutedEventArgs e)
    {
      // Throwing here means that showing the view without a context fails on load instead of
      // starting an update with nothing to apply.
      if (UpdateContext == null)
      {
        throw new InvalidOperationException("Uri must be initialized before showing popup");
      }
      StartUpdateProcedure();
    }

    private void Updater_UpdaterStatusChanged(object sender, UpdaterStatusChangedEventArgs e)
    {
      switch (e.UpdaterStatus)
      {
        case UpdaterStatusType.UpdaterPaused:
          SetOperationName(UpdateProgressLocalResources.PauseOperation);
          break;

        case UpdaterStatusType.UpdaterCanceled:
          StopUpdateProcedure();
          Controller.ViewManager.MessageBox.ShowWarning(UpdateProgressLocalResources.UpdateProcedureCanceled);
          break;

        case UpdaterStatusType.UpdaterResumed:
          SetOperationName(UpdateProgressLocalResources.ExecutingInstaller);
          StopUpdateProcedure();
          break;

        case UpdaterStatusType.QueryingVersionInfo:
          SetOperationName(UpdateProgressLocalResources.RetrievingVersionInfo);
          break;

        case UpdaterStatusType.VersionInfoAcquired:
          SetVersion(Updater.Version);
          break;

        case UpdaterStatusType.ErrorOccuredDuringVersionRetrieval:
          StopUpdateProcedure();
          Controller.ViewManager.MessageBox.ShowError(UpdateProgressLocalResources.ErrorRetrievingUpdateInfo);
          break;

        case UpdaterStatusType.DownloadingExecutable:
          SetOperationName(UpdateProgressLocalResources.DownloadingExecutable);
          break;

        case UpdaterStatusType.ErrorOccuredDuringExecutableRetrieval:
          StopUpdateProcedure();
          Controller.ViewManager.MessageBox.ShowError(UpdateProgressLocalResources.ErrorDownloadingInstllerExecutable);
          break;

        // Any status not listed above is treated as an error and throws.
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    private void Updater_UpdaterProgressChanged(object sender, UpdaterProgressChangedEventArgs e)
    {
      // Applied before the switch so every progress event, Util ones included, updates the marquee
      // state.
      SetMarqueeProgressView(e.IsIndeterminate);

      switch (e.UpdaterOperation)
      {
        case UpdaterOperationType.Util:
          break;

        case UpdaterOperationType.ExecutableDownload:
          SetDownloadInfo(e.ProgressInfo);
          break;

        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    private void TimerElapsed_Tick(object sender, EventArgs e)
    {
      SetElapsedTime(DateTime.Now - StartTime);
    }

    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      // TryPause returns whether the updater paused; Resume runs whenever pausing failed or the
      // user answered No, so the update continues.
      var pause = Updater.TryPause();
      if (pause && Controller.ViewManager.MessageBox.ShowYesNo(UpdateProgressLocalResources.CancelConfirmationMessage,
        UpdateProgressLocalResources.CancelationWindowTitle))
      {
        Updater.Cancel();
      }
      else
        Updater.Resume();
    }

    #region Methods
    public View SetContext(DeploymentUpdateContext context)
    {
      UpdateContext = context;
      return this;
    }

    private void SetElapsedTime(TimeSpan elapsedTime)
    {
      // Shows only minutes and seconds, joined by the culture's time separator, so 75 seconds
      // appear as "01:15"; whole hours are not shown.
      txtElapsedTime.Text = string.Format("{0}{1}{2}", elapsedTime.Minutes.ToString("00"), CultureInfo.CurrentUICulture.DateTimeFormat.TimeSeparator,
        elapsedTime.Seconds.ToString("00"));
    }

    private void SetOperationName(string operationName)
    {
      txtCurrentOperation.Text = operationName;
    }

    private void SetVersion(string version)
    {
      txtVersion.Text = version;
    }

    private void SetMarqueeProgressView(bool marquee)
    {
      progressBar.IsIndeterminate = marquee;
    }

    private void SetDownloadInfo(DownloadProgressInfo dpi)
    {
      progressBar.Value = dpi.PercentageCompleted;
      // N0 formats with group separators and no decimals, for example 1234567 as "1,234,567" in an
      // English culture.
      txtUpdateSize.Text = dpi.TotalBytesToDownload.ToString("N0");
      txtDownloadedBytes.Text = dpi.TotalBytesDownloaded.ToString("N0");
    }

    private void StartUpdateProcedure()
    {
      StartTime = DateTime.Now;
      TimerElapsed.Start();
      // Called without awaiting; further feedback arrives only through the updater events
      // subscribed in the constructor.
      Updater.UpdateAsync(UpdateContext);
    }

    private void StopUpdateProcedure()
    {
      TimerElapsed.Stop();
      // CanExecute is checked first so Execute runs only when the exit command is available for
      // this view.
      if (ExitCommand.CanExecute(null, this))
        ExitCommand.Execute(null, this);
    }
    #endregion
  }
}
