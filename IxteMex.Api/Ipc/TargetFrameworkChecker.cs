/*
 * Classifies a plugin assembly as .NET Framework, .NET Standard, modern .NET or not supported.
 * GetAssemblyTargetFramework first looks for a framework name in the neighbouring .deps.json file.
 * Without one, it reads TargetFrameworkAttribute through a MetadataLoadContext built from core
 * runtime assemblies, which are found once and cached. Both routes pass their regex match to the
 * private overload, which applies the platform and version rules, and every failure is logged and
 * reported as NotSupported.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text.RegularExpressions;
using log4net;
using IxteMex.Common.Core;

namespace IxteMex.Api.Ipc
{
    internal static class TargetFrameworkChecker
    {
        /// <summary>
        /// Newest supported major version of modern .NET; it also selects which shared runtime
        /// folder is used when running on .NET Framework.
        /// </summary>
        private const int RuntimeMajorVersion = 8;
        /// <summary>
        /// Cached after the first successful lookup; a null result is looked up again on the next
        /// call.
        /// </summary>
        private static string[] runtimeAssemblies;

        private static string[] GetRuntimeAssemblies(bool runningOnNetFramework, ILog log) {
            string runtimeDirectory;
            if (runningOnNetFramework) {
                // On .NET Framework there is no modern core library to resolve against, so the
                // installed .NET shared runtime under Program Files is used, taking the 8.0.*
                // folder whose name sorts last.
                var runtimeRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "dotnet", "shared", "Microsoft.NETCore.App");
                // ReSharper disable once StringLiteralTypo
                runtimeDirectory = Directory.GetDirectories(runtimeRoot, $"{RuntimeMajorVersion}.0.*")
                    .OrderByDescending(Path.GetFileName)
                    .FirstOrDefault();
                if (runtimeDirectory == null) {
                    log.Error($"Cannot find any {RuntimeMajorVersion}.0.* runtime in '{runtimeRoot}'! Cannot analyze TargetFrameworkAttribute in assembly and load plugin!");
                    return null;
                }
            }
            else
                runtimeDirectory = RuntimeEnvironment.GetRuntimeDirectory();

            // Only the core libraries are kept, which is enough for the metadata context to
            // resolve the attribute types.
            return Directory.EnumerateFiles(runtimeDirectory, "*.dll", SearchOption.AllDirectories)
                .Where(file => file.EndsWith("mscorlib.dll")
                               || file.EndsWith("netstandard.dll")
                               || file.EndsWith("System.Private.CoreLib.dll")
                               || file.EndsWith("System.Runtime.dll"))
                .ToArray();
        }

        internal static AssemblyTargetFramework GetAssemblyTargetFramework(bool runningOnNetFramework, ILog log, string assemblyPath) {
            try {
                // Example: for Plugin.dll this reads Plugin.deps.json in the same folder.
                var filepath = Path.ChangeExtension(assemblyPath, ".deps.json");
                if (File.Exists(filepath)) {
                    // Example: a first matching name of ".NETCoreApp,Version=v8.0" gives group 1
                    // ".NETCoreApp" and group 2 "8.0"; the version needs at least one dot.
                    var match = Regex.Match(File.ReadAllText(filepath), "\"name\":\\s*\"(\\.NET(?:CoreApp|Framework| Framework|Standard| Standard| )).*?v?(\\d+(?:\\.\\d+)+)");
                    if (match.Success)
                        return GetAssemblyTargetFramework(log, match, assemblyPath);
                    log.Warn($"Cannot find runtimeTarget in '{filepath}'! Trying to analyze TargetFrameworkAttribute in assembly.");
                }

                runtimeAssemblies ??= GetRuntimeAssemblies(runningOnNetFramework, log);
                if (runtimeAssemblies == null)
                    return AssemblyTargetFramework.NotSupported;

                // Metadata is read without running plugin code; the resolver also receives the
                // plugin itself, and the context is disposed when the method returns.
                using var metadataLoadContext = new System.Reflection.MetadataLoadContext(
                    new System.Reflection.PathAssemblyResolver([..runtimeAssemblies, assemblyPath]));
                // The first constructor argument is the framework string, such as
                // ".NETFramework,Version=v4.8"; a missing attribute gives "Unknown", which fails
                // the regex and ends as NotSupported.
                var targetFramework = metadataLoadContext.LoadFromAssemblyPath(assemblyPath)
                                          .GetCustomAttributesData()
                                          .SingleOrDefault(attr => attr.AttributeType.FullName == typeof(TargetFrameworkAttribute).FullName)
                                          ?.ConstructorArguments[0].Value as string
                                      ?? "Unknown";
                var runtimeTargetMatch = Regex.Match(targetFramework, "(\\.NET(?:CoreApp|Framework| Framework|Standard| Standard| )).*?v?(\\d+(?:\\.\\d+)+)");
                if (runtimeTargetMatch.Success)
                    return GetAssemblyTargetFramework(log, runtimeTargetMatch, assemblyPath);

                log.Error($"Cannot find TargetFrameworkAttribute '{targetFramework}' in '{assemblyPath}'! Cannot load plugin!");
                return AssemblyTargetFramework.NotSupported;
            }
            catch (Exception e) {
                // Any failure, such as a missing file or unreadable metadata, is reported as
                // NotSupported, so Start skips the plugin.
                log.Error($"Error while analyzing '{assemblyPath}': {e.Message}");
                return AssemblyTargetFramework.NotSupported;
            }
        }

        /// <summary>
        /// Maps a match to a result: group 1 names the framework family and group 2 its version.
        /// </summary>
        private static AssemblyTargetFramework GetAssemblyTargetFramework(ILog log, Match targetFramework, string assemblyPath) {
            try {
                if (targetFramework.Groups.Count != 3) {
                    log.Error($"TargetFramework '{targetFramework.Groups[0].Value}' is not supported! Cannot load plugin from {assemblyPath}!");
                    return AssemblyTargetFramework.NotSupported;
                }

                // .NET Framework plugins are accepted only on Windows, whatever their version.
                if (targetFramework.Groups[1].Value.IndexOf("Framework", StringComparison.OrdinalIgnoreCase) >= 0) {
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
                        log.Info($"TargetFramework '{targetFramework.Groups[0].Value}' is supported. Loading plugin from {assemblyPath}.");
                        return AssemblyTargetFramework.NetFramework;
                    }
                    log.Error($"TargetFramework '{targetFramework.Groups[0].Value}' is not supported on OS '{RuntimeInformation.OSDescription} ({Environment.OSVersion})'! Cannot load plugin from {assemblyPath}!");
                    return AssemblyTargetFramework.NotSupported;
                }

                // .NET Standard plugins are accepted at any version.
                if (targetFramework.Groups[1].Value.IndexOf("Standard", StringComparison.OrdinalIgnoreCase) >= 0) {
                    log.Info($"TargetFramework '{targetFramework.Groups[0].Value}' is supported. Loading plugin from {assemblyPath}.");
                    return AssemblyTargetFramework.NetStandard;
                }

                // Example: "8.0" is accepted as Net, while "9.0" has major 9, which is above 8,
                // and is refused.
                if (Version.Parse(targetFramework.Groups[2].Value).Major > RuntimeMajorVersion) {
                    log.Error($"TargetFramework '{targetFramework.Groups[0].Value}' is not supported! Cannot load plugin from {assemblyPath}!");
                    return AssemblyTargetFramework.NotSupported;
                }

                log.Info($"TargetFramework '{targetFramework.Groups[0].Value}' is supported. Loading plugin from {assemblyPath}.");
                return AssemblyTargetFramework.Net;
            }
            catch (Exception e) {
                log.Error($"Error while checking TargetFramework for {assemblyPath}: {e.Message}");
                return AssemblyTargetFramework.NotSupported;
            }
        }


    }
}
