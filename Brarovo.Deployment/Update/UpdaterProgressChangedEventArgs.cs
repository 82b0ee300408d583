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
    }
}
