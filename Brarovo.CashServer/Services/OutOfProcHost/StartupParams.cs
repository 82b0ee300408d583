/*
 * Carries an out-of-process host's startup settings as named command-line parameters. One
 * constructor builds the parameters from typed values and the other from an argument array. Each
 * property looks up its name on every access, and ToString returns the parameter collection's text
 * form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.OutOfProcHost
{
	public sealed class StartupParams
	{
		private const string parentProcessIdParam = "ParentProcessId";
		private const string serverChannelIdParam = "ServerChannelId";
		private const string homePathParam = "HomePath";
		private const string hostStartedEventNameParam = "StartedEventName";
		private const string configParam = "Config";
		private const string logFileNameParam = "LogFileName";

		private readonly CommandLineParameters commandLineParameters;

		/// <summary>
		/// Read and converted on every access. Convert.ToInt32 gives 0 for a null string and throws
		/// on text that is not a number.
		/// </summary>
		public int ParentProcessId => Convert.ToInt32(commandLineParameters[parentProcessIdParam]);

		public int ServerChannelId => Convert.ToInt32(commandLineParameters[serverChannelIdParam]);

		public string HomePath => commandLineParameters[homePathParam];

		public string HostStartedEventName => commandLineParameters[hostStartedEventNameParam];

		public string Config => commandLineParameters[configParam];

		public string LogFileName => commandLineParameters[logFileNameParam];

		public StartupParams(int parentProcessId, int serverChannelId, string homePath, string hostStartedEventName, string config, string logFileName)
		{
			// Integers are formatted with the invariant culture, so their text has no
			// culture-specific digits or separators.
			commandLineParameters =
				new CommandLineParameters(new Dictionary<string, string>
				{
					{parentProcessIdParam, parentProcessId.ToString(CultureInfo.InvariantCulture)},
					{serverChannelIdParam, serverChannelId.ToString(CultureInfo.InvariantCulture)},
					{homePathParam, homePath},
					{hostStartedEventNameParam, hostStartedEventName},
					{configParam, config},
					{logFileNameParam, logFileName}
				});
		}

		/// <summary>
		/// This constructor does no checks of its own; the integer values are converted only when
		/// their property is read.
		/// </summary>
		public StartupParams(string[] commandLine)
		{
			commandLineParameters = new CommandLineParameters(commandLine);
		}

		public override string ToString()
		{
			return commandLineParameters.ToString();
		}
	}
}
