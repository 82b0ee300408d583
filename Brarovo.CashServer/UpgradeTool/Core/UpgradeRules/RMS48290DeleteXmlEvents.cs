/*
 * Deletes the legacy top-level .xml files in the ServerEvents and Transactions folders under
 * EntitiesStorage\Events in homePath. Execute requires homePath and log, then runs DeleteXmlFiles
 * for each folder. A missing folder, or one without .xml files, is skipped without logging. Before
 * deletion the file count is logged at Info, and each file's name, size, timestamps and full text
 * at Trace.
 */
using System;
using System.IO;
using System.Linq;
using log4net;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using Brarovo.Framework.Common.Log;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	// RMS-48290
	/// <summary>
	/// В 14-й формат (beta 1) были преобразованы события из Transactions\ и ServerEvents\.
	/// Теперь будем удалять старый формат этих файлов (они будут пересохранены в БД уже будучи в новом формате).
	/// </summary>
	internal sealed class RMS48290DeleteXmlEvents : IActionUpgradeRule
	{
		public int Number
		{
			get { return 46; }
		}

		public void Execute(string homePath, string pluginsPath, ILog log)
		{
			if (homePath == null) throw new ArgumentNullException(nameof(homePath));
			if (log == null) throw new ArgumentNullException(nameof(log));

			var serverEventsDir = Path.Combine(homePath, @"EntitiesStorage\Events\ServerEvents\");
			var transactionsDir = Path.Combine(homePath, @"EntitiesStorage\Events\Transactions\");
			DeleteXmlFiles(serverEventsDir, log);
			DeleteXmlFiles(transactionsDir, log);
		}

		private static void DeleteXmlFiles(string dir, ILog log)
		{
			var directoryInfo = new DirectoryInfo(dir);
			if (!directoryInfo.Exists) return;

			// Subfolders are not searched.
			var files = directoryInfo.GetFiles("*.xml", SearchOption.TopDirectoryOnly);
			if (files.IsEmpty()) return;

			log.Info($"Deleting {files.Length} legacy xml files from {dir}");
			foreach (var fileInfo in files)
			{
				// The whole file is read to build this message before Delete, whether or not Trace
				// output is enabled.
				log.Trace($"Deleting {fileInfo.Name} size={fileInfo.Length} created={fileInfo.CreationTime} modified={fileInfo.LastWriteTime} accessed={fileInfo.LastAccessTime}" + " content:" + Environment.NewLine + File.ReadAllText(fileInfo.FullName) + Environment.NewLine);
				fileInfo.Delete();
			}
		}
	}
}
