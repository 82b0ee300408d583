/*
 * Each match is deleted first, then its config and storage folders are handed to
 * MoveDirectorySafe. That method skips, deletes an empty source, zips and drops the source when
 * the target already holds files, or moves it. Every delete and move runs through DoSafeAction,
 * which retries via Attempt and logs instead of throwing. It also uses
 * ProcessDirectoryWithWaitCheck, which polls briefly until the directory is gone. As a result, a
 * failing directory does not stop the loop over the others.
 */
namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Threading;

	using log4net;

	using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
	using Brarovo.Framework.Common;

	using static System.IO.Path;

	/// <summary>
	/// Removes leftover "IxteMex.Api.*.7.2.70*" folders of the default plugins and moves
	/// their config and storage folders to the name without the version suffix.
	/// </summary>
	internal sealed class RMS51120RemoveDuplicatedDefaultPlugins : IActionUpgradeRule
	{
		public int Number { get; } = 48;

		/// <summary>
		/// Each name must appear with a dot on both sides, so "IxteMex.Api.DeliverySms.7.2.70.1"
		/// matches "DeliverySms" but not "Delivery".
		/// </summary>
		private readonly string[] defaultPluginNames = { "Delivery", "DeliverySms", "braratroTransport" };

		public void Execute(string homePath, string pluginsPath, ILog log)
		{
			var pluginDirInfo = new DirectoryInfo(pluginsPath);
			if (!pluginDirInfo.Exists)
			{
				return;
			}

			var orphanedPluginDirs = pluginDirInfo.EnumerateDirectories("IxteMex.Api.*.7.2.70*")
				.Where(info => defaultPluginNames.Any(s => info.Name.IndexOf($".{s}.", StringComparison.OrdinalIgnoreCase) > 0))
				.ToList();
			log.Debug($"There are {orphanedPluginDirs.Count} orphaned plugin directories found.");
			if (orphanedPluginDirs.IsEmpty())
			{
				return;
			}

			var pluginConfigDir = Combine(homePath, "PluginConfigs");
			var pluginStorageDir = Combine(homePath, "EntitiesStorage", "Plugins");
			var backupDir = Combine(homePath, "Backups", "Plugins");

			// Writes Backups\Plugins\<clearName>\<tag> <timestamp> (conflict on upgrade).zip and
			// creates the folders first. Milliseconds in the timestamp give repeated backups of
			// one group different names.
			void SaveToolBackup(string sourcePath, string backupGroup, string tagName)
			{
				var fileName = Combine(
					backupDir,
					backupGroup,
					$"{tagName} {DateTime.Now:yyyy-MM-dd HH.mm.ss.fff} (conflict on upgrade).zip");
				Directory.CreateDirectory(GetDirectoryName(fileName));

				var dirInfo = new DirectoryInfo(sourcePath);
				ZipHelper.ZipDir(fileName, dirInfo.FullName, dirInfo.Name);
				log.Info($"Buckup created from '{dirInfo.FullName}' to '{fileName}'.");
			}

			foreach (var orphanedPluginDir in orphanedPluginDirs)
			{
				// The plugin folder is removed before its config and storage folders move; the
				// moves below do not depend on it.
				DeleteDirectorySafe(orphanedPluginDir.FullName, true, log);
				log.Debug($"Orhaned plugin folder removed: {orphanedPluginDir.Name}");

				// "IxteMex.Api.Delivery.7.2.70.1" becomes "IxteMex.Api.Delivery";
				// the glob filter ensures the suffix exists.
				var clearName = orphanedPluginDir.Name.Remove(orphanedPluginDir.Name.LastIndexOf(".7.2.70", StringComparison.Ordinal));
				MoveDirectorySafe(Combine(pluginConfigDir, orphanedPluginDir.Name), Combine(pluginConfigDir, clearName),
					s => SaveToolBackup(s, clearName, "Config"), log);
				MoveDirectorySafe(Combine(pluginStorageDir, orphanedPluginDir.Name), Combine(pluginStorageDir, clearName),
					s => SaveToolBackup(s, clearName, "Storage"), log);
			}
		}

		/// <summary>
		/// Outcomes: same path ignoring case, or a missing source, does nothing. A source with no
		/// files in any subfolder is deleted. A target with files wins: the source is backed up
		/// through onConflict and deleted. An empty target is deleted and the source is moved into
		/// its place.
		/// </summary>
		private static void MoveDirectorySafe(string source, string dest, Action<string> onConflict, ILog log)
		{
			if (source.Equals(dest, StringComparison.InvariantCultureIgnoreCase) || !Directory.Exists(source))
			{
				return;
			}

			if (!Directory.GetFiles(source, "*", SearchOption.AllDirectories).Any())
			{
				DeleteDirectorySafe(source, true, log);
				return;
			}

			try
			{
				var destInfo = new DirectoryInfo(dest);
				if (destInfo.Exists)
				{
					if (destInfo.EnumerateFiles("*", SearchOption.AllDirectories).Any())
					{
						log.Warn($"Plugin folders migration conflict: Target folder '{dest}' already exists and not empty.{Environment.NewLine}\tSource/original folder '{source}' will be backuped.");
						onConflict(source);
						DeleteDirectorySafe(source, true, log);
						return;
					}

					// The empty target is removed so that MoveTo can create dest.
					DeleteDirectorySafe(dest, true, log);
				}

				log.Info($"Migrating plugin folder “{source}” to “{Shorten(source, dest)}”");
				// canWait checks the source, so the wait after MoveTo lasts while the old path
				// still exists.
				DoSafeAction(() => ProcessDirectoryWithWaitCheck(new DirectoryInfo(source), info => info.MoveTo(dest),
						info => info.Exists),
					log);
			}
			catch (Exception ex)
			{
				log.Error($"Directory migration failed with error: {ex.Message}");
			}
		}

		private static void DeleteDirectorySafe(string path, bool recursive, ILog log)
		{
			DoSafeAction(() => ProcessDirectoryWithWaitCheck(new DirectoryInfo(path), info => info.Delete(recursive), info => info.Exists), log);
			log.Debug($"Removed folder '{path}'");
		}

		/// <summary>
		/// Refresh is needed because DirectoryInfo caches Exists. After the action it polls up to 5
		/// times at 100 ms, about 0.5 s at most. A vanished directory counts as done, and other
		/// exceptions reach Attempt for a retry.
		/// </summary>
		private static void ProcessDirectoryWithWaitCheck(DirectoryInfo entry, Action<DirectoryInfo> action, Predicate<DirectoryInfo> canWait)
		{
			entry.Refresh();

			if (!entry.Exists)
			{
				return;
			}

			try
			{
				action(entry);

				for (var i = 0; canWait(entry) && i < 5; i++)
				{
					Thread.Sleep(100);
					entry.Refresh();
				}
			}
			catch (DirectoryNotFoundException)
			{
			}
		}

		/// <summary>
		/// Swallows the final exception after retries and logs only its message as a warning.
		/// </summary>
		private static void DoSafeAction(Action action, ILog log)
		{
			try
			{
				Attempt(action);
			}
			catch (Exception e)
			{
				log.Warn(e.Message);
			}
		}

		/// <summary>
		/// Runs action up to retries times, sleeping between tries, and rethrows the last failure.
		/// With the defaults it tries at about 0, 150 and 300 ms; with retries at zero the action
		/// never runs.
		/// </summary>
		private static void Attempt(Action action, int retries = 3, int delayBeforeRetry = 150)
		{
			while (retries > 0)
			{
				try
				{
					action();
					return;
				}
				catch
				{
					retries--;
					if (retries == 0)
					{
						throw;
					}

					Thread.Sleep(delayBeforeRetry);
				}
			}
		}


		/// <summary>
		/// Drops the leading segments that path shares with source, ignoring case. Source
		/// "C:\H\PluginConfigs\A.7.2.70.1" and path "C:\H\PluginConfigs\A" give "A".
		/// </summary>
		private static string Shorten(string source, string path)
		{
			var sourceSegments = source.Split(new[] { DirectorySeparatorChar, AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
			var destinationSegments = new Queue<string>(path.Split(new[] { DirectorySeparatorChar, AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries));

			foreach (var s in sourceSegments)
			{
				if (!destinationSegments.Peek().Equals(s, StringComparison.OrdinalIgnoreCase))
				{
					break;
				}

				destinationSegments.Dequeue();
			}

			return string.Join(DirectorySeparatorChar.ToString(), destinationSegments);
		}
	}
}
