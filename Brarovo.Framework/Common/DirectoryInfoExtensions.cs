using System.IO;

namespace Brarovo.Framework.Common
{
    public static class DirectoryInfoExtensions
    {
        /// <summary>The subdirectories, or none when the directory does not exist.</summary>
        public static DirectoryInfo[] GetDirectoriesOrEmpty(this DirectoryInfo directory) =>
            directory.Exists ? directory.GetDirectories() : new DirectoryInfo[0];

        /// <summary>The files matching the pattern, or none when the directory does not exist.</summary>
        public static FileInfo[] GetFilesOrEmpty(this DirectoryInfo directory, string searchPattern) =>
            directory.Exists ? directory.GetFiles(searchPattern) : new FileInfo[0];
    }
}
