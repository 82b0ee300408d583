using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// <see cref="ITerminal"/> extension methods.
	/// </summary>
	public static class TerminalExtensions
	{
        /// <summary>
        /// Whether a terminal is local.
        /// </summary>
        /// <param name="terminal">A terminal.</param>
        public static bool IsLocal(this ITerminal terminal)
        {
            if (terminal == null)
                throw new ArgumentNullException(nameof(terminal));

            // A terminal counts as local when its launcher id equals the terminal id from this
            // cash server's own configuration.
            return terminal.LauncherId == ServiceFactory.Instance.Config.CashServerConfig.TerminalId;
        }
    }
}
