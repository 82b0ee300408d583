namespace Brarovo.Deployment.Update
{
    /// <summary>What an <see cref="Updater"/> is doing.</summary>
    public enum UpdaterStatusType
    {
        Idle,
        CheckingForUpdates,
        Downloading,
        DownloadingFinished,
        Updating,
        Paused,
        Canceled,
        Error
    }
}
