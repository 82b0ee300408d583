using System;
using System.IO;
using System.IO.Compression;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// Puts files and folders into zip archives (backups). An archive that exists already is added to,
    /// so several files can go into one archive by several calls; an entry of the same name is replaced.
    /// Files are read even while another process has them open (a database being written).
    /// </summary>
    public static class ZipHelper
    {
        /// <summary>Adds the file to the archive under its own name.</summary>
        /// <param name="log">Gets a message for every file added, and each error with its exception.</param>
        /// <param name="overwrite">Start a new archive instead of adding to the existing one.</param>
        /// <param name="ignoreErrors">A file that cannot be read is only logged, not thrown.</param>
        public static void ZipFile(string zipFileName, string fileName, Action<string, Exception> log = null,
            bool overwrite = false, bool ignoreErrors = false)
        {
            using (var archive = OpenArchive(zipFileName, overwrite))
            {
                AddFile(archive, fileName, Path.GetFileName(fileName), zipFileName, log, ignoreErrors);
            }
        }

        /// <summary>
        /// Adds the folder with all it holds to the archive, each entry under <paramref name="rootName"/>
        /// and its path inside the folder. A file or folder <paramref name="filter"/> turns down is left
        /// out (a folder with all it holds).
        /// </summary>
        public static void ZipDir(string zipFileName, string directoryName, string rootName, bool overwrite = false,
            bool ignoreErrors = false, Func<FileSystemInfo, bool> filter = null, Action<string, Exception> log = null)
        {
            using (var archive = OpenArchive(zipFileName, overwrite))
            {
                AddDirectory(archive, new DirectoryInfo(directoryName), rootName, zipFileName, filter, log, ignoreErrors);
            }
        }

        private static ZipArchive OpenArchive(string zipFileName, bool overwrite)
        {
            var mode = !overwrite && File.Exists(zipFileName) ? FileMode.Open : FileMode.Create;
            return new ZipArchive(new FileStream(zipFileName, mode, FileAccess.ReadWrite), ZipArchiveMode.Update);
        }

        private static void AddDirectory(ZipArchive archive, DirectoryInfo directory, string entryPath, string zipFileName,
            Func<FileSystemInfo, bool> filter, Action<string, Exception> log, bool ignoreErrors)
        {
            foreach (var item in directory.EnumerateFileSystemInfos())
            {
                if (filter != null && !filter(item))
                {
                    continue;
                }

                var itemPath = string.IsNullOrEmpty(entryPath) ? item.Name : entryPath + "/" + item.Name;
                if (item is DirectoryInfo subdirectory)
                {
                    AddDirectory(archive, subdirectory, itemPath, zipFileName, filter, log, ignoreErrors);
                }
                else
                {
                    AddFile(archive, item.FullName, itemPath, zipFileName, log, ignoreErrors);
                }
            }
        }

        private static void AddFile(ZipArchive archive, string fileName, string entryName, string zipFileName,
            Action<string, Exception> log, bool ignoreErrors)
        {
            try
            {
                using (var source = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    archive.GetEntry(entryName)?.Delete();
                    using (var target = archive.CreateEntry(entryName).Open())
                    {
                        source.CopyTo(target);
                    }
                }

                log?.Invoke($"'{fileName}' added to '{zipFileName}'", null);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                log?.Invoke($"'{fileName}' cannot be added to '{zipFileName}'", e);
                if (!ignoreErrors)
                {
                    throw;
                }
            }
        }
    }
}
