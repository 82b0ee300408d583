/*
 * An action rule whose Execute ignores the home path, plugins path and log, so running it changes
 * no files.
 */
namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using log4net;

	using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

	internal sealed class RMS51009DeleteUpdateQueueDir : IActionUpgradeRule
	{
		public int Number => 50;

		public void Execute(string homePath, string pluginsPath, ILog log)
		{
		}
	}
}
