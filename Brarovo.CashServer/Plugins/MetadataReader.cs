/*
 * Reads plugin metadata from a Manifest.xml in each plugin directory and validates each file
 * against an XSD schema embedded in the API assembly. Read builds the schema-validating reader
 * settings and the serializer once and shares them across all directories. Each directory produces
 * either a metadata object or null, and the nulls are dropped, so a missing or invalid manifest
 * only skips that plugin with a logged warning. A missing schema resource, by contrast, throws out
 * of Read, because the settings are built outside the per-directory error handling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using log4net;

using Brarovo.Framework.Common;
using IxteMex.Api.Common;

namespace Brarovo.CashServer.Plugins {
    /// <summary>
    /// Provides features to read plugin metadata.
    /// </summary>
    internal static class MetadataReader {
        internal const string ManifestFileName = "Manifest.xml";

        private const string ManifestResourceName = "IxteMex.Api.Common.Manifest.xsd";

        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(MetadataReader));

        /// <summary>
        /// Reads <see cref="PluginMetadata"/> from the manifests of passed directories.
        /// </summary>
        /// <param name="directories">Directories containing manifests.</param>
        /// <returns>List of <see cref="PluginMetadata"/> from readed manifests.</returns>
        public static IReadOnlyCollection<PluginMetadata> Read(IReadOnlyCollection<DirectoryInfo> directories) {
            if(directories == null) throw new ArgumentNullException(nameof(directories));

            // Returns early so that no schema is loaded when there is nothing to read.
            if(directories.IsEmpty()) return Array.Empty<PluginMetadata>();

            var xmlReaderSettings = CreateXmlReaderSettings();
            var manifestSerializer = new XmlSerializer(typeof(Manifest));
            return directories.Select(dir => TryReadManifest(dir, manifestSerializer, xmlReaderSettings))
                .Where(plugin => plugin != null)
                .ToList();
        }

        /// <summary>
        /// Attempts to read manifest from the directory.
        /// If failed, writes a warning to the log.
        /// </summary>
        /// <param name="dir">Directory containing manifest.</param>
        /// <param name="xmlReaderSettings">Xml reader settings.</param>
        /// <returns><see cref="PluginMetadata"/> on success, otherwise <see langword="null"/>.</returns>
        private static PluginMetadata TryReadManifest(DirectoryInfo dir, XmlSerializer manifestSerializer, XmlReaderSettings xmlReaderSettings) {
            try {
                Log.Debug("Reading manifest of the “" + dir.Name + "”...");
                // The exact-case path is tried first. On Windows, a miss here is final.
                var manifestFile = new FileInfo(Path.Combine(dir.FullName, ManifestFileName));
                if(!manifestFile.Exists) {
                    // Platform agnostic workaround for case-insensitive file systems
                    if(!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
                        // On other platforms the file lookup can be case-sensitive, so every file
                        // in the directory is scanned for a case-insensitive name match.
                        // FirstOrDefault yields null when nothing matches, which the next check
                        // handles.
                        manifestFile = dir.GetFiles().FirstOrDefault(f => f.Name.Equals(ManifestFileName, StringComparison.OrdinalIgnoreCase));
                    }

                    if(manifestFile?.Exists != true) {
                        Log.Warn($"File \"{ManifestFileName}\" doesn't exist in \"{dir.FullName}\"");
                        return null;
                    }
                }
                using(var manifestFileStream = manifestFile.Open(FileMode.Open, FileAccess.Read))
                using(var manifestReader = XmlReader.Create(manifestFileStream, xmlReaderSettings)) {
                    var manifest = (Manifest)manifestSerializer.Deserialize(manifestReader);
                    return new PluginMetadata {
                        Name = dir.Name,
                        FileName = manifest.FileName,
                        TypeName = manifest.TypeName,
                        ApiVersion = manifest.ApiVersion,
                        ModuleId = manifest.LicenseModuleId,
                        IsSingleInstance = manifest.IsSingleInstance ?? false,
                        RestartOnCrash = manifest.RestartOnCrash,
                        LastWrite = manifestFile.LastWriteTimeUtc.ToFileTimeUtc()
                    };
                }
            } catch(Exception ex) {
                Log.Warn("Manifest reading for plugin “" + dir.Name + "” has failed", ex);
                return null;
            }
        }

        private static XmlReaderSettings CreateXmlReaderSettings() {
            var xmlReaderSettings = new XmlReaderSettings();
            xmlReaderSettings.Schemas.Add(ReadManifestSchema());
            xmlReaderSettings.ValidationType = ValidationType.Schema;
            // Keeps the default validation flags and adds the reporting of warnings.
            xmlReaderSettings.ValidationFlags = xmlReaderSettings.ValidationFlags | XmlSchemaValidationFlags.ReportValidationWarnings;
            return xmlReaderSettings;
        }

        private static XmlSchema ReadManifestSchema() {
            // The schema is taken from the assembly that defines ApiVersionBase, so the resource
            // name must match how it is embedded there.
            using(var schemaStream = typeof(ApiVersionBase).Assembly.GetManifestResourceStream(ManifestResourceName)) {
                if(schemaStream == null) {
                    throw new InvalidOperationException($"Resource with name “{ManifestResourceName}” doesn't exist.");
                }

                return XmlSchema.Read(schemaStream, null);
            }
        }
    }
}
