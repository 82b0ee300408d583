/*
 * Keeps a cash server installer release downloaded to local storage, following the current upgrade
 * settings, and reports the download state as a check result. Update stores new settings under a
 * lock. When the settings differ from the old ones, or a known release is neither installing nor
 * ready, it cancels the old token source and swaps in a new subscription from ScheduleUpdate.
 * ScheduleUpdate asks the updater for applicable releases and starts a download at the beginning
 * of each daily window. The download stops when the window closes or the settings change. The
 * updater's release provider reads currentSettings under the same lock, and updater events are
 * republished through DownloadStatusChangedSignal until Dispose completes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;

using log4net;

using Brarovo.CashServer.Data.Upgrade;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Deployment;
using Brarovo.Deployment.Update;
using Brarovo.Framework.Common;
using ServerUpgradeSettings = Brarovo.CashServer.Data.Upgrade.ServerUpgradeSettings;
using LocalTimeInterval = Brarovo.CashServer.Services.Data.LocalTimeInterval;

namespace Brarovo.CashServer.Services.Upgrade
{
	internal sealed class InstallerDownloader : IDisposable
	{
		#region ILog implementation
		private static readonly ILog Log = LogFactory.Instance.GetLogger<InstallerDownloader>();
		#endregion

		#region Private fields
		/// <summary>
		/// All release queries, downloads, readiness checks and cancellations go through this
		/// single updater for the cash server component.
		/// </summary>
		private readonly Updater updater = new Updater(RmsComponentType.CashServer);
		/// <summary>
		/// Emits one Unit for each progress or status event from the updater and is completed in
		/// Dispose.
		/// </summary>
		private readonly Subject<Unit> downloadStatusChangedSignal = new Subject<Unit>();

		/// <summary>
		/// Guards currentSettings, disposed and the subject, so OnNext is never called after
		/// OnCompleted.
		/// </summary>
		private readonly object syncObj = new object();
		private bool disposed;

		/// <summary>
		/// Null until the first Update call, and IsSettingsChanged treats null as changed, so the
		/// first Update always schedules a download.
		/// </summary>
		private ServerUpgradeSettings currentSettings;
		private DownloadProgressInfo downloadProgress;
		private IDisposable scheduledUpdateSupscription;
		private DirectoryInfo targetDir;
		private CancellationTokenSource updateCancelation;
		/// <summary>
		/// The release found by the latest ScheduleUpdate, or null while it is being queried or
		/// when none applies.
		/// </summary>
		private ReleaseInfo pendingUpdateRelease;
		/// <summary>
		/// Caches the release version last confirmed as ready, so DownloadingCompleted need not ask
		/// the updater again; a reschedule resets it to null.
		/// </summary>
		private Version offlineUpdateVersion;
		#endregion

		#region Private constants
		private const string CheckerId = nameof(InstallerDownloader);
		private const string ApiVersionsFileName = "ApiVersions.txt";
		/// <summary>
		/// Relative to the target version directory, like ApiVersionsFileName.
		/// </summary>
		private const string CheckToolFileName = @"CheckTool\Brarovo.CashServer.UpgradeConditionsCheckTool.exe";

		/// <summary>
		/// Two items are equal when URL, hash and local file name all match; Size is not compared,
		/// so a size-only change does not count as a settings change.
		/// </summary>
		private static readonly IEqualityComparer<FileDownloadItem> DownloadItemsComparer = 
			EqualityComparerByKey<FileDownloadItem>.Create(
				i => (i.DownloadUrl, i.Sha256sum, i.LocalFileName));
		#endregion

		#region Constructors

		public InstallerDownloader()
		{
			// Progress is stored before taking the lock, so GetDownloadStatus can read it even
			// after disposal stops the signal.
			this.updater.UpdaterProgressChanged += (sender, args) =>
			{
				this.downloadProgress = args.ProgressInfo;
				lock (this.syncObj)
				{
					if (this.disposed)
					{
						return;
					}
					this.downloadStatusChangedSignal.OnNext(Unit.Default);
				}
			};
			this.updater.UpdaterStatusChanged += (sender, args) =>
			{
				lock (this.syncObj)
				{
					if (this.disposed)
					{
						return;
					}
					this.downloadStatusChangedSignal.OnNext(Unit.Default);
				}
			};
			// The updater pulls the release from here, so it always describes the settings stored
			// by the latest Update.
			this.updater.RegisterReleaseProvider(new DelegatedSingleReleaseInfoProvider(
				(context, manager) =>
				{
					lock (this.syncObj)
					{
						// The seeded Aggregate gives 0 for an empty list; sizes 10 and 20 give 30.
						var totalSize =
							this.currentSettings
							.Downloads
							.Aggregate(0L as long?, (sum, item) => sum + item.Size)
							.GetValueOrDefault();
						return ReleaseInfo.Create(
							this.currentSettings.TargetVersion,
							totalSize,
							this.currentSettings.Downloads
							.Select(item => (
								context.GetFileLocationUri(item.DownloadUrl),
								item.LocalFileName,
								item.Sha256sum)));
					}
				}));
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Сигнал события изменения статуса. Монитор подписывается на него,
		/// чтобы получить актуальный прогресс.
		/// </summary>
		public IObservable<Unit> DownloadStatusChangedSignal => this.downloadStatusChangedSignal;

		/// <summary>
		/// True only when the target directory exists and a release is pending. The updater is
		/// asked only when the cached version differs from the pending one, and while it is
		/// Updating the release counts as not ready.
		/// </summary>
		public bool DownloadingCompleted
		{
			get
			{
				if (this.targetDir != null && Directory.Exists(this.targetDir.FullName)
					&& this.pendingUpdateRelease != null)
				{
					// For example, with cached 1.2 and pending 1.3 it asks IsUpdateReady once; if
					// ready, 1.3 is cached and later reads return true without asking.
					if (this.offlineUpdateVersion != this.pendingUpdateRelease.Version)
					{
						this.offlineUpdateVersion =
							this.updater.Status != UpdaterStatusType.Updating
							&& this.updater.IsUpdateReady(this.pendingUpdateRelease)
								? this.pendingUpdateRelease.Version
								: null;
					}
					return this.offlineUpdateVersion == this.pendingUpdateRelease.Version;
				}
				return false;
			}
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Задать новые требования к установщику.
		/// </summary>
		/// <param name="newSettings"></param>
		public void Update(ServerUpgradeSettings newSettings)
		{
			if (newSettings == null)
			{
				throw new ArgumentNullException(nameof(newSettings));
			}

			lock (this.syncObj)
			{
				if (this.disposed)
				{
					return;
				}
				// A repeat of unchanged settings still reschedules when the known release is
				// neither installing nor on storage, so a failed or interrupted download gets
				// retried.
				var rescheduleRequired =
					IsSettingsChanged(this.currentSettings, newSettings)
					|| (this.pendingUpdateRelease != null && 
						!this.updater.IsUpdating && 
						!this.updater.IsUpdateReady(this.pendingUpdateRelease));

				// Stored even when no reschedule follows, so a new Revision reaches
				// GetDownloadStatus.
				this.currentSettings = newSettings;

				if (!rescheduleRequired)
				{
					return;
				}

				// Forces the next DownloadingCompleted read to ask the updater again.
				this.offlineUpdateVersion = null;

				Version targetVersion = default;
				if (this.currentSettings.TargetVersion != null
					&& !Version.TryParse(this.currentSettings.TargetVersion, out targetVersion))
				{
					Log.Warn("Target version cannot be parsed: " + this.currentSettings.TargetVersion);
				}
				// A null or unparsable TargetVersion leaves targetVersion null, so targetDir
				// becomes null and both path getters return null.
				var updatesDir = targetVersion == default
					? default(DirectoryInfo)
					: new DirectoryInfo(this.updater.GetTargetDirectory(targetVersion));
				Interlocked.Exchange(ref this.targetDir, updatesDir);
			}

			// The previous source is cancelled and disposed outside the lock; its token
			// registration in a running download calls updater.Cancel.
			using (var cts = Interlocked.Exchange(ref this.updateCancelation, new CancellationTokenSource()))
			{
				Log.Info("Rescheduling update download as settings changed.");
				cts?.Cancel();
			}
			// ScheduleUpdate queries the server synchronously before the old subscription is
			// disposed, which stops that subscription's future timer ticks.
			var subscription = Interlocked.Exchange(
				ref this.scheduledUpdateSupscription,
				this.ScheduleUpdate(this.updateCancelation.Token));
			subscription?.Dispose();
		}

		/// <summary>
		/// Возвращает статус скачивания установщика.
		/// </summary>
		/// <param name="settings">Настройки обновления</param>
		/// <returns>Статус.</returns>
		public CheckResult GetDownloadStatus(ServerUpgradeSettings settings)
		{
			if (settings == null)
			{
				throw new ArgumentNullException(nameof(settings));
			}

			// Taken from the upgrade service before the lock and used for the states where a
			// download is pending or in progress.
			var problemSeverityFactoryStatus =
				GetProblemSeverityFor(ServiceFactory.Instance.Upgrade.ServerStatus);
			lock (this.syncObj)
			{
				if (this.disposed)
				{
					return null;
				}

				// The caller's settings are compared with those Update last stored, so a mismatch
				// means Update has not run with them yet.
				if (IsSettingsChanged(this.currentSettings, settings))
				{
					return GetCheckResult(problemSeverityFactoryStatus, "Update settings changed. Update reconfiguration is pending.");
				}
				if (string.IsNullOrEmpty(settings.TargetVersion))
				{
					return GetCheckResult(ProblemSeverity.NORMAL, "Target version is empty.");
				}
				if (settings.Downloads.IsEmpty())
				{
					return GetCheckResult(ProblemSeverity.NORMAL, "Update hasn't been published.");
				}
				// The ready message needs the same Revision as well as a completed download.
				if (this.currentSettings.Revision == settings.Revision && this.DownloadingCompleted)
				{
					return GetCheckResult(ProblemSeverity.NORMAL, "Update is ready.");
				}

				switch (this.updater.Status)
				{
					case UpdaterStatusType.Idle:
					case UpdaterStatusType.CheckingForUpdates:
						if (this.pendingUpdateRelease != null && !this.DownloadingCompleted)
						{
							return GetCheckResult(problemSeverityFactoryStatus, "Pending download for timeframe.");
						}

						return GetCheckResult(ProblemSeverity.NORMAL, "No applicable updates");
					case UpdaterStatusType.Paused:
						return GetCheckResult(ProblemSeverity.WARNING, "Loading update is paused.");
					case UpdaterStatusType.Canceled:
						return GetCheckResult(ProblemSeverity.WARNING, "Loading update is canceled.");
					case UpdaterStatusType.Error:
						return GetCheckResult(ProblemSeverity.ERROR, "Error while loading update: " + this.updater.InternalError.Message);
					case UpdaterStatusType.Downloading:
					case UpdaterStatusType.DownloadingFinished:
					case UpdaterStatusType.Updating:
						// With no progress reported yet, this shows "Downloaded 0% (0.000 B/0.000
						// B)".
						var percentage = this.downloadProgress?.PercentageCompleted ?? 0;
						var totalBytesDownloaded = FormatByteSize(this.downloadProgress?.TotalBytesDownloaded ?? 0);
						var totalBytesToDownload = FormatByteSize(this.downloadProgress?.TotalBytesToDownload ?? 0);
						return GetCheckResult(problemSeverityFactoryStatus,
							$"Downloaded {percentage}% ({totalBytesDownloaded}/{totalBytesToDownload})");
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		/// <summary>
		/// Возвращает путь к файлу версий продуктовых апи.
		/// </summary>
		/// <returns></returns>
		public string TryGetApiVersionsFilePath()
		{
			// The field is read once, so a concurrent Update cannot swap the directory between the
			// null check and Path.Combine.
			var updatesDir = this.targetDir;
			if (updatesDir == null)
			{
				return null;
			}
			var apiVersionsPath = Path.Combine(updatesDir.FullName, ApiVersionsFileName);
			return File.Exists(apiVersionsPath) ? apiVersionsPath : null;
		}

		/// <summary>
		/// Возвращает путь к тулзе проверки обновляемости из установщика.
		/// </summary>
		/// <returns></returns>
		public string TryGetUpgradeConditionsCheckToolPath()
		{
			var updatesDir = this.targetDir;
			if (updatesDir == null) return null;
			var path = Path.Combine(updatesDir.FullName, CheckToolFileName);
			return File.Exists(path) ? path : null;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Запланировать обновление по расписанию, если есть;
		/// если нет - то незамедлительно.
		/// </summary>
		private IDisposable ScheduleUpdate(CancellationToken token)
		{
			// Created on the first tick and reused by later ticks, so each run registers the same
			// two callbacks.
			Action autocancelAction = default;
			Action tokenAction = default;
			LocalTimeInterval schedule;

			lock (this.syncObj)
			{
				if (string.IsNullOrEmpty(this.currentSettings.TargetVersion))
				{
					return null;
				}
				// Without a schedule the window is the whole day, which makes the download
				// continuous.
				schedule = this.currentSettings.DownloadSchedule ?? LocalTimeInterval.WholeDay;
			}

			var oneDay = TimeSpan.FromDays(1);
			var timeToRun = schedule.GetCurrentOrNextDateInterval(DateTime.Now);
			// A window of a day or longer runs once with no closing cancellation; a shorter one
			// ticks at its start and again every 24 hours.
			var continuousDownloading = timeToRun.Length >= oneDay;

			Log.Info($"Scheduling new download timeframe starting from: {timeToRun.Begin}, {schedule} daily.");

			// Cleared before the query, so status reads during the query see no pending release.
			this.downloadProgress = null;
			this.pendingUpdateRelease = null;
			var serverUrl = ServiceFactory.Instance.Config.CashServerConfig.ServerUrl;
			var config = ServiceFactory.Instance.Config.CashServerConfig.DeploymentUpdate;
			var context = new DeploymentUpdateContext(serverUrl, config);
			// synchronous call is irretrievably ok in this service
			var releaseInfo =
				this.updater.GetUpdateInfoAsync(context).GetAwaiter().GetResult().ApplicableUpdates
				.LastOrDefault();
			this.pendingUpdateRelease = releaseInfo;
			// With no applicable release nothing is scheduled, and Update stores a null
			// subscription.
			if (releaseInfo == default) return null;
			return
				Observable
				.Timer(timeToRun.Begin)
				.Concat(continuousDownloading ? Observable.Empty<long>() : Observable.Timer(timeToRun.Begin + oneDay, oneDay))
				.Subscribe(async _ =>
				{
					// A tick that arrives while the updater is installing is skipped.
					if (this.updater.Status == UpdaterStatusType.Updating)
					{
						return;
					}
					// Computed from the end of the window this run belongs to.
					var timeLeftInterval = schedule.GetCurrentOrNextDateInterval(DateTime.Now).End - DateTime.Now;
					using (var ctsDownloadWindow = new CancellationTokenSource())
					using (ctsDownloadWindow.Token.Register
					(autocancelAction ?? (autocancelAction = () =>
					{
						this.updater.Cancel();
						Log.Warn("Download window is closed. " +
							$"Interrupting update download till next timeframe. Completed {this.downloadProgress?.PercentageCompleted ?? 0} %");
					})))
					using (token.Register
					(tokenAction ?? (tokenAction = () =>
					{
						this.updater.Cancel();
						Log.Warn("Update download is canceled. Update will be reconfigured with new settings.");
					})))
					{
						if (!continuousDownloading)
							ctsDownloadWindow.CancelAfter(timeLeftInterval);
						try
						{
							// Stops this run when settings were replaced before it began.
							token.ThrowIfCancellationRequested();
							// Cancellation reaches the download only through updater.Cancel,
							// called by the two registrations above.
							await this.updater.EnsureUpdateOnStorage(context, releaseInfo).ConfigureAwait(false);
							Interlocked.Exchange(ref this.downloadProgress, null);
							// A finished run that leaves the updater back in CheckingForUpdates
							// marks the release ready without another IsUpdateReady call.
							if (this.updater.Status == UpdaterStatusType.CheckingForUpdates)
							{
								this.offlineUpdateVersion = releaseInfo.Version;
							}
						}
						catch (OperationCanceledException)
						{
							Log.Info("Update download run was canceled.");
						}
					}
				});
		}


		private static CheckResult GetCheckResult(ProblemSeverity severity, string message)
		{
			return new CheckResult(severity, message, CheckerId);
		}
		/// <summary>
		/// Maps the overall server upgrade state to the severity used for in-progress download
		/// messages.
		/// </summary>
		private static ProblemSeverity GetProblemSeverityFor(ServerUpgradeStatus status)
		{
			switch (status)
			{
				case ServerUpgradeStatus.Idle:
				case ServerUpgradeStatus.WaitingForShutdown:
					return ProblemSeverity.NORMAL;
				case ServerUpgradeStatus.WaitingForSessionStop:
					return ProblemSeverity.WARNING;
				case ServerUpgradeStatus.ConflictingOperationInProgress:
					return ProblemSeverity.ERROR;
				default:
					throw new ArgumentOutOfRangeException(nameof(status), status, null);
			}
		}
		/// <summary>
		/// Counts are compared because SetEquals ignores duplicates. For example, [A,A] and [A,B]
		/// both have two items, but their sets differ, so this returns true.
		/// </summary>
		private static bool IsSettingsChanged(ServerUpgradeSettings first, ServerUpgradeSettings second)
		{
			return
				first == null
				|| second == null
				|| !string.Equals(second.TargetVersion, first.TargetVersion, StringComparison.OrdinalIgnoreCase)
				|| second.DownloadSchedule != first.DownloadSchedule
				|| second.Downloads.Count != first.Downloads.Count
				|| !second.Downloads.ToHashSet(x => x, DownloadItemsComparer).SetEquals(first.Downloads);
		}

		/// <summary>
		/// Функция перевода размера файла в B, KB, MB, GB, TB.
		/// Точность - 3 знака после запятой
		/// </summary>
		/// <param name="lSize">размер файла в байтах</param>
		/// <returns>размер файла в символьном представлении</returns>
		private static string FormatByteSize(long lSize)
		{
			// Divides by 1024 while the value is above 1024. For example, 1536 gives "1.500 KB",
			// while exactly 1024 stays "1024.000 B".
			double dSize = lSize;
			int unitIndex = 0;
			string[] SizeSymbol = { "B", "KB", "MB", "GB", "TB" };
			while (dSize > 1024 && unitIndex < SizeSymbol.Length)
			{
				dSize /= 1024;
				unitIndex++;
			}
			return dSize.ToString("0.000 " + SizeSymbol[unitIndex]);
		}
		#endregion

		#region IDisposable Implementation
		/// <summary>
		/// The subject is completed under the lock, so updater event handlers that then see
		/// disposed stop signalling. Disposal also ends the timer subscription and the current
		/// token source.
		/// </summary>
		public void Dispose()
		{
			lock (this.syncObj)
			{
				if (this.disposed)
				{
					return;
				}

				// Completing management subject first
				this.downloadStatusChangedSignal.OnCompleted();

				this.scheduledUpdateSupscription?.Dispose();
				this.updateCancelation?.Dispose();

				Log.Info("Installer downloader disposed.");
				this.disposed = true;
			}
		}
		#endregion
	}
}
