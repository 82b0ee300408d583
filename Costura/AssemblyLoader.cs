/*
 * Resolves assemblies the runtime cannot find by serving them from compressed manifest resources
 * embedded in the executing assembly. Attach hooks ResolveAssembly onto the AppDomain's
 * AssemblyResolve event once. Each request then tries an assembly already loaded under the same
 * simple name and culture, then the embedded dll with its pdb when one is mapped, and it remembers
 * names that could not be found. The resource maps are filled in the static constructor and only
 * read afterwards, while the failure cache is shared across threads under its own lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading;
namespace Costura
{
    static class AssemblyLoader
    {
        /// <summary>
        /// Keys are lower-case names in the form GetAssemblyResourceName produces, and the dll and
        /// its symbols share one key.
        /// </summary>
        static AssemblyLoader()
        {
            {
                assemblyNames.Add("iikocard5.mobile.contracts", "costura.iikocard5.mobile.contracts.dll.compressed");
                symbolNames.Add("iikocard5.mobile.contracts", "costura.iikocard5.mobile.contracts.pdb.compressed");
            }
        }

        public static void Attach(bool subscribe)
        {
            // Exchange sets the flag and returns the old value, so only the first call goes on. A
            // first call with subscribe false still sets the flag, and a later call with true then
            // returns here without hooking the event.
            if (Interlocked.Exchange(ref isAttached, 1) == 1)
            {
                return;
            }

            if (subscribe)
            {
                var currentDomain = AppDomain.CurrentDomain;
                currentDomain.AssemblyResolve += ResolveAssembly;
            }
        }

        /// <summary>
        /// Guards nullCache only, since the name maps are not written after the static constructor.
        /// </summary>
        static object nullCacheLock = new object();
        static Dictionary<string, bool> nullCache = new Dictionary<string, bool>();
        static Dictionary<string, string> assemblyNames = new Dictionary<string, string>();
        static Dictionary<string, string> symbolNames = new Dictionary<string, string>();
        static int isAttached;

        /// <summary>
        /// Null maps to an empty string, so a missing culture compares equal to the invariant
        /// culture's empty name.
        /// </summary>
        static string CultureToString(CultureInfo culture)
        {
            if (culture == null)
            {
                return "";
            }
            return culture.Name;
        }

        static Assembly ReadExistingAssembly(AssemblyName name)
        {
            var currentDomain = AppDomain.CurrentDomain;
            var loadedAssemblies = currentDomain.GetAssemblies();

            foreach (var assembly in loadedAssemblies)
            {
                var assemblyName = assembly.GetName();

                // Matching uses only the simple name and culture, case-insensitively, and ignores
                // version and public key; the first loaded match wins.
                if (String.Equals(assemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase) &&
                    String.Equals(CultureToString(assemblyName.CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }
            }
            return null;
        }

        static string GetAssemblyResourceName(System.Reflection.AssemblyName requestedAssemblyName)
        {
            var name = requestedAssemblyName.Name.ToLowerInvariant();
            if (requestedAssemblyName.CultureInfo != null && !string.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                // For a request named Foo.Resources with culture de-DE, the key becomes
                // de-de.foo.resources.
                name = (CultureToString(requestedAssemblyName.CultureInfo) + "." + name).ToLowerInvariant();
            }

            return name;
        }

        static void CopyTo(Stream source, Stream destination)
        {
            var buffer = new byte[81920];
            int bytes;
            while ((bytes = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, bytes);
            }
        }

        static Stream LoadStream(string fullName)
        {
            var executingAssembly = Assembly.GetExecutingAssembly();
            // Compressed resources are inflated fully into memory and rewound, so the returned
            // stream outlives the disposed source streams and has a known Length.
            if (fullName.EndsWith(".compressed"))
            {
                using (var compressedStream = executingAssembly.GetManifestResourceStream(fullName))
                using (var deflateStream = new DeflateStream(compressedStream, CompressionMode.Decompress))
                {
                    var memoryStream = new MemoryStream();
                    CopyTo(deflateStream, memoryStream);
                    memoryStream.Position = 0;
                    return memoryStream;
                }
            }

            return executingAssembly.GetManifestResourceStream(fullName);
        }

        static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            string resourceName;
            if (resourceNames.TryGetValue(name, out resourceName))
            {
                return LoadStream(resourceName);
            }
            return null;
        }

        static byte[] ReadStream(Stream stream)
        {
            var buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            return buffer;
        }

        static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            var assemblyResourceName = GetAssemblyResourceName(requestedAssemblyName);
            byte[] assemblyData;
            using (var stream = LoadStream(assemblyNames, assemblyResourceName))
            {
                if (stream == null)
                {
                    return null;
                }
                assemblyData = ReadStream(stream);
            }
            // Symbols are optional: with a mapped pdb the assembly loads with its debug data, and
            // otherwise it loads from the raw bytes alone.
            using (var stream = LoadStream(symbolNames, assemblyResourceName))
            {
                if (stream != null)
                {
                    var symbolData = ReadStream(stream);
                    return Assembly.Load(assemblyData, symbolData);
                }
            }
            return Assembly.Load(assemblyData);
        }

        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            var name = e.Name;
            var requestedAssemblyName = new AssemblyName(name);
            lock (nullCacheLock)
            {
                // A name that failed before returns null at once, without scanning loaded
                // assemblies or resources again.
                if (nullCache.ContainsKey(name))
                {
                    return null;
                }
            }
            var assembly = ReadExistingAssembly(requestedAssemblyName);
            if (assembly != null)
            {
                return assembly;
            }

            assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, requestedAssemblyName);
            if (assembly == null)
            {
                lock (nullCacheLock)
                {
                    // The name is cached before the retargetable fallback, so later requests for
                    // it return null even if that load succeeds.
                    nullCache[name] = true;
                }
                // Only retargetable references fall back to a normal load by name; all others
                // return null to the runtime.
                if ((requestedAssemblyName.Flags & AssemblyNameFlags.Retargetable) != 0)
                {
                    assembly = Assembly.Load(requestedAssemblyName);
                }
            }
            return assembly;
        }
    }
}
