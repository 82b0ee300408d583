using System.IO;

namespace Brarovo.Framework.Xml
{
    /// <summary>
    /// Saves through a temporary file and keeps the previous file as "*.bak", so a crash while
    /// writing never leaves a half-written file; loading falls back to the backup.
    /// </summary>
    public static class SafeObjectStateSaver
    {
        private const string TempExtension = ".tmp";
        private const string BackupExtension = ".bak";

        /// <summary>
        /// Loads the file, or its backup when the file itself does not load. When neither
        /// exists the result is <see cref="LoadState.FileReadingFailure"/>.
        /// </summary>
        public static LoadState TryLoadFromFileSafe<T>(string filePath, out T obj)
        {
            var state = ObjectStateSaver.LoadObject(filePath, out obj);
            if (state == LoadState.Success)
            {
                return state;
            }

            var backupState = ObjectStateSaver.LoadObject(filePath + BackupExtension, out T backup);
            if (backupState == LoadState.Success)
            {
                obj = backup;
                return backupState;
            }

            return state == LoadState.Missing ? LoadState.FileReadingFailure : state;
        }

        /// <summary>
        /// When the object cannot be written the old file stays as it was.
        /// </summary>
        public static void SaveToFile<T>(string filePath, T obj)
        {
            var tempPath = filePath + TempExtension;
            if (!ObjectStateSaver.SaveObjectState(tempPath, obj))
            {
                return;
            }

            if (File.Exists(filePath))
            {
                File.Replace(tempPath, filePath, filePath + BackupExtension);
            }
            else
            {
                File.Move(tempPath, filePath);
            }
        }
    }
}
