namespace Brarovo.Deployment.Update
{
    /// <summary>How much of a release's files is on storage.</summary>
    public sealed class DownloadProgressInfo
    {
        public DownloadProgressInfo(long totalBytesDownloaded, long totalBytesToDownload)
        {
            TotalBytesDownloaded = totalBytesDownloaded;
            TotalBytesToDownload = totalBytesToDownload;
        }

        public long TotalBytesDownloaded { get; }

        public long TotalBytesToDownload { get; }

        /// <summary>0..100; 0 while the total is unknown.</summary>
        public int PercentageCompleted =>
            TotalBytesToDownload <= 0 ? 0 : (int)System.Math.Min(100, TotalBytesDownloaded * 100 / TotalBytesToDownload);
    }
}
