using System;

namespace Brarovo.Deployment.Update
{
    public sealed class UpdaterProgressChangedEventArgs : EventArgs
    {
        public UpdaterProgressChangedEventArgs(DownloadProgressInfo progressInfo)
        {
            ProgressInfo = progressInfo;
        }

        public DownloadProgressInfo ProgressInfo { get; }

        /// <summary>The updater reports progress only while it fetches a release's files.</summary>
        public UpdaterOperationType UpdaterOperation => ProgressInfo == null ? UpdaterOperationType.None : UpdaterOperationType.InstallingUpdate;

        /// <summary>No total to measure against.</summary>
        public bool IsIndeterminate => ProgressInfo == null || ProgressInfo.TotalBytesToDownload <= 0;
    }
}
