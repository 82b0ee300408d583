/*
 * Renames each plugin config directory under "PluginConfigs" and each storage directory under
 * "EntitiesStorage\Plugins" to the name of the plugin directory that holds a DLL with the same
 * base name. The installed plugin directories are read once and give two lookups: a
 * case-insensitive set of their names, and a map from DLL base name to the directories containing
 * that DLL. Directories already named like a plugin directory are skipped. So are directories with
 * no matching DLL, and directories whose DLL appears in more than one plugin directory. Each skip
 * is logged, and the rest are moved within their own parent.
 */
namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;

	using log4net;

	using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Common.Helpers;

	internal sealed class RMS49034RenamePluginStorageAndConfigDirs : IActionUpgradeRule
	{
		public int Number => 47;

		public void Execute(string homePath, string pluginsPath, ILog log)
		{
			var pluginDirs = new DirectoryInfo(pluginsPath).GetDirectoriesOrEmpty();
			var pluginDirNames = pluginDirs
				.Select(d => d.Name)
				.ToHashSetImplicit(StringComparer.InvariantCultureIgnoreCase);
			// Keys come from GroupBy, so they are distinct and ToDictionary cannot hit a
			// duplicate. They are compared case-sensitively, unlike the name set above. For
			// example, Foo.dll found in plugin dirs A and B gives "Foo" → [A, B].
			var fileToDirMapping = pluginDirs
				.SelectMany(d => d.GetFiles("*.dll"))
				.GroupBy(file => Path.GetFileNameWithoutExtension(file.Name))
				.ToDictionary(g => g.Key, g => (IReadOnlyCollection<string>)g.Select(f => f.Directory.Name).ToList());
			// Get all plugin storage and config directories
			var pluginStorageAndConfigDirs = new DirectoryInfo(Path.Combine(homePath, "PluginConfigs")).GetDirectoriesOrEmpty()
				.Concat(new DirectoryInfo(Path.Combine(homePath, "EntitiesStorage\\Plugins")).GetDirectoriesOrEmpty())
				.ToList();
			log.Debug($"There are {pluginStorageAndConfigDirs.Count} storage directories, {pluginDirs.Length} plugins installed");
			// Returning here also keeps ShortenPath from being used with nothing to log.
			if (pluginStorageAndConfigDirs.IsEmpty())
			{
				return;
			}

			// Only meant for paths under homePath: it drops homePath and one separator, so "C:\H"
			// with "C:\H\PluginConfigs\X" gives "PluginConfigs\X".
			string ShortenPath(string path) => path.Substring(homePath.Length + 1);

			var (alreadyRenamedDirs, dirsToRename) = pluginStorageAndConfigDirs.Split(dir => pluginDirNames.Contains(dir.Name));
			if (alreadyRenamedDirs.Any())
			{
				log.Debug($"Skip {alreadyRenamedDirs.Count} dirs that already match to plugin dirs:{Environment.NewLine}{alreadyRenamedDirs.Select(dir => ShortenPath(dir.FullName)).Join(Environment.NewLine)}");
			}

			// A null plugins value means no DLL base name equals the directory name, and such
			// directories are only logged.
			var (dirsNotMatchedToDirDirs, matchedToDirDirs) = dirsToRename.Select(dir => new
			{
				dir,
				shortenedName = ShortenPath(dir.FullName),
				plugins = fileToDirMapping.GetOrDefault(dir.Name)
			}).Split(x => x.plugins == null);

			if (dirsNotMatchedToDirDirs.Any())
			{
				log.Warn($"Skip {dirsNotMatchedToDirDirs.Count} dirs that don't match to any plugin's file or dir name:{Environment.NewLine}{dirsNotMatchedToDirDirs.Select(x => x.shortenedName).Join(Environment.NewLine)}");
			}
			var (ambiguousMatches, notAmbiguousMatches) = matchedToDirDirs.Split(x => x.plugins.Count > 1);
			if (ambiguousMatches.Any())
			{
				log.Warn($"Skip {ambiguousMatches.Count} dirs that have ambiguous matches:{Environment.NewLine}{ambiguousMatches.Select(dir => $"{dir.shortenedName} matches to {dir.plugins.Count} plugins {dir.plugins.Join(", ")}").Join(Environment.NewLine)}");
			}

			foreach (var renamableDir in notAmbiguousMatches)
			{
				// Single cannot throw here, because every group holds at least one name and groups
				// with more than one are filtered out above.
				var destination = Path.Combine(renamableDir.dir.Parent.FullName, renamableDir.plugins.Single());
				// An existing target is left alone and the source keeps its old name, so a later
				// run reports it again.
				if (Directory.Exists(destination))
				{
					log.Warn($"Cannot rename “{renamableDir.shortenedName}” to “{ShortenPath(destination)}” because such directry already exists");
				}
				else
				{
					log.Debug($"Renaming “{renamableDir.shortenedName}” to “{ShortenPath(destination)}”");
					renamableDir.dir.MoveTo(destination);
				}
			}
		}
	}
}
