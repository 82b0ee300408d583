using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;

namespace Brarovo.CashServer.UpgradeTool.Core.Legacy
{
    /// <summary>
    /// Front entities kept as files, before they moved into the entities database: one file per
    /// entity, "FrontEntities/&lt;type&gt;/&lt;id&gt;.xml" under the storage root, holding the entity's
    /// XML. No shipped file shows the old on-disk format; this layout is our choice.
    /// </summary>
    public static class FrontEntityFilesAccessor
    {
        private const string FolderName = "FrontEntities";
        private const string Extension = ".xml";

        public static IReadOnlyList<(Guid id, string type, string xml)> Load(string rootFolder, ILog log)
        {
            if (rootFolder == null)
                throw new ArgumentNullException(nameof(rootFolder));
            if (log == null)
                throw new ArgumentNullException(nameof(log));

            var folder = Path.Combine(rootFolder, FolderName);
            var result = new List<(Guid id, string type, string xml)>();
            if (!Directory.Exists(folder))
                return result;

            foreach (var typeFolder in Directory.GetDirectories(folder))
            {
                var type = Path.GetFileName(typeFolder);
                foreach (var file in Directory.GetFiles(typeFolder, "*" + Extension))
                {
                    if (!Guid.TryParse(Path.GetFileNameWithoutExtension(file), out var id))
                    {
                        log.Warn($"Skipping front entity file with unexpected name '{file}'");
                        continue;
                    }
                    result.Add((id, type, File.ReadAllText(file)));
                }
            }
            log.Debug($"Loaded {result.Count} front entities from files in '{folder}'");
            return result;
        }

        public static void Delete(IEnumerable<(Guid Id, string Type)> entities, string rootFolder, ILog log)
        {
            if (entities == null)
                throw new ArgumentNullException(nameof(entities));
            if (rootFolder == null)
                throw new ArgumentNullException(nameof(rootFolder));
            if (log == null)
                throw new ArgumentNullException(nameof(log));

            var folder = Path.Combine(rootFolder, FolderName);
            if (!Directory.Exists(folder))
                return;

            var deleted = 0;
            foreach (var entity in entities)
            {
                var file = Path.Combine(folder, entity.Type, entity.Id + Extension);
                if (!File.Exists(file))
                    continue;
                File.Delete(file);
                ++deleted;
            }
            // Folders left empty are removed with the files.
            foreach (var typeFolder in Directory.GetDirectories(folder).Where(f => !Directory.EnumerateFileSystemEntries(f).Any()))
                Directory.Delete(typeFolder);
            if (!Directory.EnumerateFileSystemEntries(folder).Any())
                Directory.Delete(folder);
            log.Debug($"Deleted {deleted} front entity files from '{folder}'");
        }
    }
}
