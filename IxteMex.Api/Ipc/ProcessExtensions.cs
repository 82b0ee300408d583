using System;
using System.ComponentModel;
using System.Diagnostics;
using log4net;

namespace IxteMex.Api.Ipc
{
    /// <summary>
    /// Reads of a plugin host process that fail once the process is gone; the failure is logged and
    /// null returned instead of an exception.
    /// </summary>
    internal static class ProcessExtensions
    {
        public static int? TryGetProcessId(this Process process, string pluginName, ILog log)
        {
            if (process == null) throw new ArgumentNullException(nameof(process));

            try
            {
                return process.Id;
            }
            catch (Exception ex) when (ex is InvalidOperationException or NotSupportedException)
            {
                log.Warn($"Cannot get id of host process for plugin “{pluginName}”: {ex.Message}");
                return null;
            }
        }

        public static int? TryGetExitCode(this Process process, string pluginName, ILog log)
        {
            if (process == null) throw new ArgumentNullException(nameof(process));

            try
            {
                return process.ExitCode;
            }
            catch (Exception ex) when (ex is InvalidOperationException or NotSupportedException or Win32Exception)
            {
                log.Warn($"Cannot get exit code of host process for plugin “{pluginName}”: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Whether the process has exited; when that cannot be read the given value is returned, so
        /// a connecting host counts as gone and a closing one is still killed.
        /// </summary>
        public static bool CheckHasExited(this Process process, int processId, bool valueOnError, ILog log)
        {
            if (process == null) throw new ArgumentNullException(nameof(process));

            try
            {
                return process.HasExited;
            }
            catch (Exception ex) when (ex is InvalidOperationException or NotSupportedException or Win32Exception)
            {
                log.Warn($"Cannot check whether host process {processId} has exited: {ex.Message}");
                return valueOnError;
            }
        }
    }
}
