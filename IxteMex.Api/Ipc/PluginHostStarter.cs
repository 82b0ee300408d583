/*
 * Launches a separate host process for a plugin and returns without waiting for it. The host
 * executable is looked for in the entry assembly's folder, not the current directory. The plugin's
 * assembly path, class name, plugin name, license module id and a per-plugin log path are passed
 * on its command line.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using JetBrains.Annotations;
using log4net;
using Brarovo.Framework.Common;
using IxteMex.Common.Core;

namespace IxteMex.Api.Ipc {
    public static class PluginHostStarter {
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(PluginHostStarter));

        public static void Run([NotNull] string assemblyPath, [NotNull] string className, [NotNull] string pluginName, int? licenseModuleId) {
            if (assemblyPath == null) throw new ArgumentNullException("assemblyPath");
            if (className == null) throw new ArgumentNullException("className");
            if (pluginName == null) throw new ArgumentNullException("pluginName");
            var entryAssemblyPath = Assembly.GetEntryAssembly().Location;
            var workingDirectoryPath = Path.GetDirectoryName(entryAssemblyPath);
            var pluginHostPath = Path.Combine(workingDirectoryPath, "IxteMex.Api.Host.exe");

            var logPath = Path.Combine(HomePathHelper.LogsPath, string.Format("plugin-{0}.log", pluginName));

            // With pluginName "Scale" and no license module, this produces /p="Scale" /m=0
            // /l="…\plugin-Scale.log", because a null licenseModuleId is sent as 0.
            var startInfo = new ProcessStartInfo(pluginHostPath) {
                Arguments = string.Format(
                    "/a=\"{0}\" /c=\"{1}\" /p=\"{2}\" /m={3} /l=\"{4}\"",
                    EscapeArgument(assemblyPath),
                    EscapeArgument(className),
                    EscapeArgument(pluginName),
                    licenseModuleId ?? 0,
                    EscapeArgument(logPath)),
                CreateNoWindow = true,
                UseShellExecute = false
            };
            // The Process object is discarded, and any exception other than the two caught here
            // still propagates to the caller.
            try {
                Process.Start(startInfo);
            } catch (FileNotFoundException ex) {
                Log.WarnFormat("Couldn't start host process for plugin “{0}”: {1}", pluginName, ex.Message);
            } catch (Win32Exception ex) {
                Log.WarnFormat("Couldn't start host process for plugin “{0}”: {1}", pluginName, ex.Message);
            }
        }

        private static string EscapeArgument(string value) {
            // Backslash-escapes embedded double quotes, so a"b becomes a\"b and stays inside its
            // quoted argument.
            return value.Replace("\"", "\\\"");
        }
    }
}
