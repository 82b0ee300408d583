using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;

namespace Brarovo.Deployment.Update
{
    /// <summary>
    /// Client side of a component's update: asks the registered release providers for releases newer
    /// than the installed one, and puts a release's files on local storage (downloaded from where the
    /// release says, checked by SHA-256), reporting status and progress.
    /// </summary>
    public sealed class Updater
    {
        /// <summary>The Windows service that installs updates on its own (named by the upgrade checks).</summary>
        private const string UpdateServiceName = "braratroTroubleshooter";

        private readonly RmsComponentType component;
        private readonly Version installedVersion;
        private readonly List<IReleaseInfoProvider> providers = new List<IReleaseInfoProvider>();
        private readonly object syncObj = new object();
        private CancellationTokenSource downloadCancellation;
        private UpdaterStatusType status = UpdaterStatusType.Idle;
        /// <summary>Reset while paused: the download does not go on to its next file or to its end.</summary>
        private readonly ManualResetEventSlim resumed = new ManualResetEventSlim(true);

        /// <summary>
        /// The updater of the component this program runs (the cash server's own service, the front's
        /// view): its installed version is the program's own, the entry assembly's; a developer build,
        /// which has none (0.0.0.0), takes every release as newer.
        /// </summary>
        public Updater(RmsComponentType component)
            : this(component, Assembly.GetEntryAssembly()?.GetName().Version ?? new Version())
        {
        }

        public Updater(RmsComponentType component, Version installedVersion)
        {
            this.component = component;
            this.installedVersion = installedVersion;
        }

        public event EventHandler<UpdaterProgressChangedEventArgs> UpdaterProgressChanged;

        public event EventHandler<UpdaterStatusChangedEventArgs> UpdaterStatusChanged;

        public UpdaterStatusType Status => status;

        /// <summary>The version of the release <see cref="UpdateAsync"/> puts on storage (see <see cref="UpdaterStatusType.SetVersion"/>).</summary>
        public string Version { get; private set; }

        /// <summary>A release is being downloaded or installed.</summary>
        public bool IsUpdating => status == UpdaterStatusType.Downloading || status == UpdaterStatusType.DownloadingFinished
                                  || status == UpdaterStatusType.Updating;

        /// <summary>What put the updater into <see cref="UpdaterStatusType.Error"/>.</summary>
        public Exception InternalError { get; private set; }

        /// <summary>Whether the update service that installs without a user is running here.</summary>
        public static bool IsAutoUpdatePossible()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return false;
            }

            try
            {
                using (var service = new ServiceController(UpdateServiceName))
                {
                    return service.Status == ServiceControllerStatus.Running;
                }
            }
            catch (InvalidOperationException)
            {
                // not installed
                return false;
            }
        }

        public void RegisterReleaseProvider(IReleaseInfoProvider provider)
        {
            lock (syncObj)
            {
                providers.Add(provider ?? throw new ArgumentNullException(nameof(provider)));
            }
        }

        /// <summary>Where the files of a release of this component are kept.</summary>
        public string GetTargetDirectory(Version version)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "braratro", component.ToString(), "Updates", version.ToString());
        }

        /// <summary>All files of the release are on storage with the published hashes.</summary>
        public bool IsUpdateReady(ReleaseInfo release)
        {
            if (release?.Version == null)
            {
                return false;
            }

            var directory = GetTargetDirectory(release.Version);
            return release.Files.All(file => IsStored(Path.Combine(directory, file.LocalFileName), file.Sha256));
        }

        /// <summary>
        /// The releases newer than the installed version, oldest first. With no release provider
        /// registered the updater knows no update location, which is an error, not "no update".
        /// </summary>
        public Task<UpdateInfo> GetUpdateInfoAsync(DeploymentUpdateContext context)
        {
            SetStatus(UpdaterStatusType.CheckingForUpdates);
            return Task.Run(() =>
            {
                try
                {
                    IReleaseInfoProvider[] sources;
                    lock (syncObj)
                    {
                        sources = providers.ToArray();
                    }

                    if (sources.Length == 0)
                    {
                        throw new InvalidOperationException("No update location is registered for " + component + ".");
                    }

                    var releases = sources
                        .SelectMany(source => source.GetReleases(context, this))
                        .Where(release => release.Version != null && release.Version > installedVersion)
                        .OrderBy(release => release.Version)
                        .ToList();
                    return new UpdateInfo(releases);
                }
                catch (Exception e)
                {
                    Fail(e);
                    throw;
                }
            });
        }

        /// <summary>
        /// Downloads the files of the release that are not on storage yet. Ends in
        /// <see cref="UpdaterStatusType.CheckingForUpdates"/> when all are stored,
        /// <see cref="UpdaterStatusType.Canceled"/> after <see cref="Cancel"/>, or
        /// <see cref="UpdaterStatusType.Error"/> (see <see cref="InternalError"/>).
        /// </summary>
        public async Task EnsureUpdateOnStorage(DeploymentUpdateContext context, ReleaseInfo release)
        {
            if (release?.Version == null)
            {
                throw new ArgumentException("The release has no version.", nameof(release));
            }

            var cancellation = new CancellationTokenSource();
            lock (syncObj)
            {
                downloadCancellation = cancellation;
            }

            SetStatus(UpdaterStatusType.Downloading);
            try
            {
                var directory = GetTargetDirectory(release.Version);
                var total = release.TotalSize;
                long done = 0;
                foreach (var file in release.Files)
                {
                    var path = Path.Combine(directory, file.LocalFileName);
                    await WaitWhilePausedAsync(cancellation.Token).ConfigureAwait(false);
                    if (!IsStored(path, file.Sha256))
                    {
                        var before = done;
                        await DownloadAsync(file.Location, path, file.Sha256, bytes => ReportProgress(before + bytes, total), cancellation.Token)
                            .ConfigureAwait(false);
                    }

                    done += new FileInfo(path).Length;
                    ReportProgress(done, total);
                }

                await WaitWhilePausedAsync(cancellation.Token).ConfigureAwait(false);
                SetStatus(UpdaterStatusType.DownloadingFinished);
                SetStatus(UpdaterStatusType.CheckingForUpdates);
            }
            catch (Exception) when (cancellation.IsCancellationRequested)
            {
                SetStatus(UpdaterStatusType.Canceled);
            }
            catch (Exception e)
            {
                Fail(e);
            }
            finally
            {
                lock (syncObj)
                {
                    if (downloadCancellation == cancellation)
                    {
                        downloadCancellation = null;
                    }

                    // A download canceled while paused leaves no pause behind for the next one.
                    resumed.Set();
                }

                cancellation.Dispose();
            }
        }

        /// <summary>
        /// Puts the newest release newer than the installed one on storage, where the update service
        /// (see <see cref="IsAutoUpdatePossible"/>) installs it once the component has stopped. True
        /// when such a release is stored; false when there is none or the check or download failed
        /// (<see cref="Status"/> and <see cref="InternalError"/> tell which).
        /// </summary>
        public async Task<bool> UpdateAsync(DeploymentUpdateContext context)
        {
            UpdateInfo info;
            try
            {
                info = await GetUpdateInfoAsync(context).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // GetUpdateInfoAsync has put the updater into Error with the cause.
                return false;
            }

            var release = info.ApplicableUpdates.LastOrDefault();
            if (release == null)
            {
                SetStatus(UpdaterStatusType.Idle);
                return false;
            }

            Version = release.Version.ToString();
            SetStatus(UpdaterStatusType.SetVersion);
            await EnsureUpdateOnStorage(context, release).ConfigureAwait(false);
            if (status != UpdaterStatusType.CheckingForUpdates || !IsUpdateReady(release))
            {
                return false;
            }

            SetStatus(UpdaterStatusType.Updating);
            return true;
        }

        /// <summary>Stops a running download (its partial file stays for no one: it is written under a temporary name).</summary>
        public void Cancel()
        {
            lock (syncObj)
            {
                downloadCancellation?.Cancel();
            }
        }

        /// <summary>
        /// Holds a running download (it goes on to no next file and does not finish) until
        /// <see cref="Resume"/> or <see cref="Cancel"/>. False when no download runs.
        /// </summary>
        public bool TryPause()
        {
            lock (syncObj)
            {
                if (status != UpdaterStatusType.Downloading)
                {
                    return false;
                }

                resumed.Reset();
                SetStatus(UpdaterStatusType.Paused);
                return true;
            }
        }

        /// <summary>Lets a paused download go on; does nothing when not paused.</summary>
        public void Resume()
        {
            lock (syncObj)
            {
                if (status != UpdaterStatusType.Paused)
                {
                    return;
                }

                SetStatus(UpdaterStatusType.Downloading);
                resumed.Set();
            }
        }

        private Task WaitWhilePausedAsync(CancellationToken token) =>
            resumed.IsSet ? Task.CompletedTask : Task.Run(() => resumed.Wait(token), token);

        private static async Task DownloadAsync(Uri location, string path, string sha256, Action<long> progress, CancellationToken token)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var partPath = path + ".part";
            using (var client = new WebClient())
            using (token.Register(client.CancelAsync))
            {
                client.DownloadProgressChanged += (sender, args) => progress(args.BytesReceived);
                await client.DownloadFileTaskAsync(location, partPath).ConfigureAwait(false);
            }

            token.ThrowIfCancellationRequested();
            if (!HashMatches(partPath, sha256))
            {
                File.Delete(partPath);
                throw new InvalidDataException("The SHA-256 of " + location + " is not the published one.");
            }

            if (File.Exists(path))
            {
                File.Delete(path);
            }

            File.Move(partPath, path);
        }

        private static bool IsStored(string path, string sha256) => File.Exists(path) && HashMatches(path, sha256);

        /// <summary>No published hash: the file counts as it is.</summary>
        private static bool HashMatches(string path, string sha256)
        {
            if (string.IsNullOrEmpty(sha256))
            {
                return true;
            }

            using (var stream = File.OpenRead(path))
            using (var algorithm = SHA256.Create())
            {
                var hash = BitConverter.ToString(algorithm.ComputeHash(stream)).Replace("-", string.Empty);
                return string.Equals(hash, sha256.Trim(), StringComparison.OrdinalIgnoreCase);
            }
        }

        private void ReportProgress(long downloaded, long total)
        {
            UpdaterProgressChanged?.Invoke(this, new UpdaterProgressChangedEventArgs(new DownloadProgressInfo(downloaded, total)));
        }

        private void Fail(Exception error)
        {
            InternalError = error;
            SetStatus(UpdaterStatusType.Error);
        }

        private void SetStatus(UpdaterStatusType value)
        {
            status = value;
            UpdaterStatusChanged?.Invoke(this, new UpdaterStatusChangedEventArgs(value));
        }
    }
}
