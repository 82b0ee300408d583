using JetBrains.Annotations;
using System;
using System.IO;

namespace Brarovo.CashServer.Util
{
	[PublicAPI]
	public static class FrontConfigFilePaths
	{
		/// <summary>
		/// Full path to log4Net config file.
		/// </summary>
		public static string Log => Path.Combine(AppContext.BaseDirectory, "Config/log4net.config");
		/// <summary>
		/// Full path to Unity config file.
		/// </summary>
		public static string Unity => Path.Combine(AppContext.BaseDirectory, "Config/unity.config");
	}
}
