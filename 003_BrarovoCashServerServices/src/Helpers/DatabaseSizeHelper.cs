using System.IO;

namespace Brarovo.CashServer.Services.Helpers
{
	public static class DatabaseSizeHelper
	{
		public static (bool isExceeded, long size) IsDatabaseSizeExceeded(string databaseFilePath, long maxSizeInBytes)
		{
			var databaseSize = GetDatabaseSize(databaseFilePath);
			// The limit is compared against a megabyte value, so maxSizeInBytes is in effect
			// compared as megabytes.
			return (databaseSize > maxSizeInBytes, databaseSize);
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
