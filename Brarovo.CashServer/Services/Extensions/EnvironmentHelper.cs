/*
 * Builds version and environment description strings from attributes of the executing assembly and
 * from the running process, substituting fallback text where a value is missing.
 */
using System;
using System.Reflection;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class EnvironmentHelper
	{
		public static string GetMainVersion()
		{
			string version = AssemblyHelper.GetAssemblyVersion(Assembly.GetExecutingAssembly());
			// A null or empty version from the helper is replaced by a fixed placeholder, so
			// callers get non-empty text.
			if (string.IsNullOrEmpty(version))
			{
				version = "[developer build]";
			}

			return version;
		}

		public static string GetCommitHash()
		{
			// Returns null when the assembly has no informational version attribute.
			return AssemblyHelper.GetAssemblyCustomAttribute<AssemblyInformationalVersionAttribute>(Assembly.GetExecutingAssembly())?.InformationalVersion;
		}

		private static string GetOsVersion()
		{
			// Any InvalidOperationException from reading the OS version becomes fixed fallback
			// text.
			try
			{
				return Environment.OSVersion.ToString();
			}
			catch (InvalidOperationException)
			{
				return "Unknown OS version";
			}
		}

		public static string GetEnvironmentVersionsString()
		{
			const string MX64_TITLE = "64";
			const string MX32_TITLE = "32";

			// Prefers the file version of the assembly that defines object and falls back to
			// Environment.Version.
			var clrVersion = typeof(object).Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>()?.Version ??
							 Environment.Version.ToString();

			return $"Running in {(Environment.Is64BitProcess ? MX64_TITLE : MX32_TITLE)}-bit mode " +
				   $".Net runtime {clrVersion} under {GetOsVersion()} ";
		}
	}
}
