using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using log4net;

namespace Brarovo.CashServer.UpgradeTool.Core.Legacy
{
    /// <summary>
    /// The upload queue kept as files, before it moved into the entities database: one file per
    /// entry, "UpdateQueue/&lt;index&gt;.xml" under the home folder, holding
    /// &lt;item id="..." type="..." deleted="true|false"&gt; around the entity's XML (none for a
    /// deletion). No shipped file shows the old on-disk format; this layout is our choice.
    /// </summary>
    public static class UpdateQueueFilesAccessor
    {
        private const string FolderName = "UpdateQueue";
        private const string Extension = ".xml";

        public static IReadOnlyList<(Guid id, int index, bool isDeleted, string type, string xml)> Load(string homeFolder, ILog log)
        {
            if (homeFolder == null)
                throw new ArgumentNullException(nameof(homeFolder));
            if (log == null)
                throw new ArgumentNullException(nameof(log));

            var folder = Path.Combine(homeFolder, FolderName);
            var result = new List<(Guid id, int index, bool isDeleted, string type, string xml)>();
            if (!Directory.Exists(folder))
                return result;

            foreach (var file in Directory.GetFiles(folder, "*" + Extension))
            {
                if (!int.TryParse(Path.GetFileNameWithoutExtension(file), out var index))
                {
                    log.Warn($"Skipping upload queue file with unexpected name '{file}'");
                    continue;
                }
                var item = XElement.Load(file);
                result.Add((
                    (Guid)item.Attribute("id"),
                    index,
                    (bool)item.Attribute("deleted"),
                    (string)item.Attribute("type"),
                    item.Elements().SingleOrDefault()?.ToString(SaveOptions.DisableFormatting)));
            }
            log.Debug($"Loaded {result.Count} upload queue items from files in '{folder}'");
            return result.OrderBy(x => x.index).ToList();
        }

        public static void Delete(string homeFolder, ILog log)
        {
            if (homeFolder == null)
                throw new ArgumentNullException(nameof(homeFolder));
            if (log == null)
                throw new ArgumentNullException(nameof(log));

            var folder = Path.Combine(homeFolder, FolderName);
            if (!Directory.Exists(folder))
                return;
            Directory.Delete(folder, true);
            log.Debug($"Deleted upload queue files in '{folder}'");
        }
    }
}
