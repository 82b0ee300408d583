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
        Error,
        /// <summary><see cref="Updater.UpdateAsync"/> has chosen the release (<see cref="Updater.Version"/>); only that path reports it.</summary>
        SetVersion
    }
}
