namespace Brarovo.CashServer.Services.Upgrade;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using log4net;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Core;

/// <summary>
/// An optional tool for checking server upgrade conditions.
/// </summary>
internal static class UpgradeConditionsCheckToolRunner
{
    private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(UpgradeConditionsCheckToolRunner));

    private const string CheckerId = "CheckTool";

    private const char ValuesSeparator = '\t';

    private static readonly IReadOnlyDictionary<string, ProblemSeverity> SeverityMapping =
        new Dictionary<string, ProblemSeverity>
        {
            { "N", ProblemSeverity.NORMAL },
            { "W", ProblemSeverity.WARNING },
            { "E", ProblemSeverity.ERROR },
            { "F", ProblemSeverity.FATAL },
        };

    /// <summary>
    /// Runs the specified check tool.
    /// </summary>
    /// <param name="checkToolPath">A path to the check executable.</param>
    /// <returns>Check results messages.</returns>
    public static IReadOnlyCollection<CheckResult> Check(string? checkToolPath)
    {
        // A null path means no tool is configured, so the check is skipped and reports nothing
        // rather than an error.
        if (checkToolPath == null)
        {
            return Array.Empty<CheckResult>();
        }

        // Both buffers are filled from the process's asynchronous output callbacks, so they must
        // exist before the handlers are attached and the process started.
        var messagesBuffer = new List<CheckResult>();
        StringBuilder? errorsBuffer = null;
        using (var process = CreateProcess(checkToolPath))
        {
            // Handlers are attached before StartProcess because BeginOutputReadLine and
            // BeginErrorReadLine start raising events right away; lines raised earlier would be
            // lost.
            process.OutputDataReceived += (_, args) => AddMessage(messagesBuffer, args.Data);
            // The error buffer stays null until the first non-blank stderr line, so a null buffer
            // after exit means the tool wrote nothing to stderr.
            process.ErrorDataReceived += (_, args) => AddError(ref errorsBuffer, args.Data);

            Log.Debug($"Running check tool from {checkToolPath} ...");
            var startingResult = StartProcess(process);
            if (startingResult != null)
            {
                return startingResult;
            }

            // Each stage returns a single ERROR result on failure, so only the first failure is
            // reported and later stages are skipped.
            var waitingResult = WaitForExit(process);
            if (waitingResult != null)
            {
                return waitingResult;
            }

            var exitCodeCheckResult = CheckExitCode(process);
            if (exitCodeCheckResult != null)
            {
                return exitCodeCheckResult;
            }
        }

        // Any stderr output turns the whole run into one error result, even with a zero exit code,
        // and the parsed stdout messages are dropped.
        if (errorsBuffer != null)
        {
            var errorMessage = errorsBuffer.ToString();
            Log.Warn($"Check tool exited with errors: {errorMessage}");
            // The log keeps the full stderr text, while the returned message is cut to 200
            // characters.
            return CreateErrorResult($"Check tool exited with errors: {errorMessage.TrimWithEllipsis(200)}");
        }

        Log.Warn($"Check tool reported {messagesBuffer.Count} messages");
        return messagesBuffer;
    }

    /// <summary>
    /// Creates a check process.
    /// </summary>
    /// <param name="checkToolPath">A path to the check executable.</param>
    /// <returns>A created process instance.</returns>
    private static Process CreateProcess(string checkToolPath)
    {
        var version = EnvironmentHelper.GetMainVersion();
        var homePath = HomePathHelper.HomePath;
        var installerPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
        // The tool gets the main version, the home path and the installer base directory as quoted
        // /v, /c and /i arguments. A value containing a double quote would break this quoting.
        var processStartInfo = new ProcessStartInfo(checkToolPath)
        {
            Arguments = $"/v=\"{version}\" /c=\"{homePath}\" /i=\"{installerPath}\"",
            CreateNoWindow = true,
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };

        return new Process { StartInfo = processStartInfo };
    }

    /// <summary>
    /// Starts a specified process.
    /// </summary>
    /// <param name="process">A process to start.</param>
    /// <returns>The error message if starting fails and <c>null</c> otherwise.</returns>
    private static IReadOnlyCollection<CheckResult>? StartProcess(Process process)
    {
        try
        {
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            return null;
        }
        catch (Exception exception) when (exception is InvalidOperationException or Win32Exception)
        {
            Log.Warn($"Couldn't start upgrade check tool: {exception.Message}");
            return CreateErrorResult($"Check tool couldn't start: {exception.Message}");
        }
    }

    /// <summary>
    /// Waits for process termination.
    /// </summary>
    /// <param name="process">A process to wait.</param>
    /// <returns>The error message if waiting fails and <c>null</c> otherwise.</returns>
    private static IReadOnlyCollection<CheckResult>? WaitForExit(Process process)
    {
        if (process == null)
        {
            throw new ArgumentNullException(nameof(process));
        }

        try
        {
            // The parameterless WaitForExit blocks with no timeout, and it also waits for the
            // redirected streams to reach end of file, so every callback has run before the
            // buffers are read.
            process.WaitForExit();

            return null;
        }
        catch (Exception exception) when (exception is Win32Exception or SystemException)
        {
            Log.Warn($"Exception while waiting for check tool process exit: {exception.Message}");
            // After a failed wait the process may still be running; it is killed so it does not
            // outlive the check.
            TryToKill(process);
            return CreateErrorResult($"Check tool waiting failed: {exception.Message}");
        }
    }

    /// <summary>
    /// Checks a process exit code.
    /// </summary>
    /// <param name="process">A process to check.</param>
    /// <returns>The error message if there is an error status and <c>null</c> otherwise.</returns>
    private static IReadOnlyCollection<CheckResult>? CheckExitCode(Process process)
    {
        if (process == null)
        {
            throw new ArgumentNullException(nameof(process));
        }

        try
        {
            // ExitCode throws InvalidOperationException if the process has not exited or has no
            // associated process.
            var exitCode = process.ExitCode;
            if (exitCode == 0)
            {
                return null;
            }

            Log.Warn($"Check tool has stopped with exit code {exitCode}");
            return CreateErrorResult($"Check tool has stopped with exit code {exitCode}");
        }
        catch (InvalidOperationException exception)
        {
            Log.Warn($"Exception while checking the exit code of the check tool: {exception.Message}");
            return CreateErrorResult($"Exit code checking failed: {exception.Message}");
        }
    }

    /// <summary>
    /// Tries to kill the specified process.
    /// </summary>
    /// <param name="process">A process to kill.</param>
    private static void TryToKill(Process process)
    {
        try
        {
            // HasExited can itself throw, and the catch below covers that too.
            if (process.HasExited)
            {
                return;
            }

            process.Kill();
            Log.Warn("Killed check tool process");
        }
        catch (Exception exception) when (exception is InvalidOperationException or Win32Exception)
        {
            // Killing can race with a normal exit, so failures here are only logged.
            Log.Warn($"Cannot check tool process: {exception.Message}");
        }
    }

    /// <summary>
    /// Creates error result with the specified reason.
    /// </summary>
    /// <param name="reason">A reason of the error.</param>
    /// <returns>An error result with the specified reason.</returns>
    private static IReadOnlyCollection<CheckResult> CreateErrorResult(string reason)
    {
        // Every tool-level failure is reported under the same CheckerId as the parsed messages,
        // with ERROR severity.
        var errorResult = new CheckResult(ProblemSeverity.ERROR, reason, CheckerId);

        return new[] { errorResult };
    }

    /// <summary>
    /// Tries to parse a message and adds it to the specified buffer if successful.
    /// </summary>
    /// <param name="buffer">A buffer for parsed messages.</param>
    /// <param name="message">A message to add.</param>
    /// <exception cref="ArgumentNullException"><paramref name="buffer"/> is <c>null</c>.</exception>
    private static void AddMessage(ICollection<CheckResult> buffer, string? message)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException(nameof(buffer));
        }

        if (string.IsNullOrWhiteSpace(message))
        {
            return;
        }

        // Lines that fail to parse are logged and dropped without failing the run.
        var parsedMessage = TryParseMessage(message);
        if (parsedMessage != null)
        {
            buffer.Add(parsedMessage);
        }
    }

    /// <summary>
    /// The buffer is passed by ref so the lambda's captured variable is created lazily; being
    /// non-null is the signal that stderr had content.
    /// </summary>
    private static void AddError(ref StringBuilder? buffer, string? errorMessage)
    {
        if (string.IsNullOrWhiteSpace(errorMessage))
        {
            return;
        }

        buffer ??= new StringBuilder();
        buffer.AppendLine(errorMessage);
    }

    /// <summary>
    /// Tries to parse the specified message.
    /// </summary>
    /// <param name="message">A message to parse.</param>
    /// <returns>A parsed check message or <c>null</c> if this kind of message is not supported.</returns>
    /// <exception cref="ArgumentNullException">If the specified message is <c>null</c>.</exception>
    private static CheckResult? TryParseMessage(string message)
    {
        if (message == null)
        {
            throw new ArgumentNullException(nameof(message));
        }

        // Expected stdout format is "<severity>\t<text>", for example "W\tLow disk space" becoming
        // a WARNING with text "Low disk space". Fields after the second are ignored.
        var messageParts = message.Split(ValuesSeparator);
        if (messageParts.Length < 2)
        {
            Log.Warn($"Ignoring unsupported message reported by the check tool: {message}");
            return null;
        }

        // The severity code is matched case-sensitively: "w" is rejected, and so is "W " with a
        // trailing space.
        if (!SeverityMapping.TryGetValue(messageParts[0], out var severity))
        {
            Log.Warn($"Ignoring message with unsupported severity reported by the check tool: {message}");
            return null;
        }

        var messageText = messageParts[1];

        return new CheckResult(severity, messageText, CheckerId);
    }
}
