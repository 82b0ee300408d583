using System.IO;

namespace Brarovo.CashServer.Services.Helpers
{
	public static class DatabaseSizeHelper
	{
		public static (bool isExceeded, long size) IsDatabaseSizeExceeded(string databaseFilePath, long maxSizeInBytes)
		{
			var databaseSize = GetDatabaseSize(databaseFilePath);
			var databaseSizeInBytes = File.Exists(databaseFilePath) ? new FileInfo(databaseFilePath).Length : 0;
			// The limit is compared against the file length in bytes; the returned size
			// stays in megabytes.
			return (databaseSizeInBytes > maxSizeInBytes, databaseSize);
		}

		/// <summary>
		/// Returns the size in whole megabytes, rounded down; a missing file counts as 0.
		/// </summary>
		public static long GetDatabaseSize(string databaseFilePath)
		{
			if (File.Exists(databaseFilePath) == false)
				return 0;
			var fiDBFile = new FileInfo(databaseFilePath);
			return fiDBFile.Length / (1024 * 1024);
		}
	}
}
