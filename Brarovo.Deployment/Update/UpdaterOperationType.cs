namespace Brarovo.Deployment.Update
{
    /// <summary>What a progress report of an <see cref="Updater"/> measures.</summary>
    public enum UpdaterOperationType
    {
        None,
        /// <summary>The release's files are fetched for installing (<see cref="UpdaterProgressChangedEventArgs.ProgressInfo"/>).</summary>
        InstallingUpdate
    }
}
