/*
 * File and directory names and the connection-string template for the locks storage. Init fills
 * {0} with the full database file path.
 */
namespace Brarovo.CashServer.Sync.DataManager
{
	public static class SynchronizationDataManagerConfig
	{
		public const string SynchronizationDataDirectoryName = "Synchronization";

		internal const string UpdatingObjectsQueueFileName = "UpdatingObjectsQueue.xml";

		internal static string LocksDatabaseFileName => "locks.db";

		internal static string ConnectionStringFormat => @"Data Source={0}; Version=3; Busy_Timeout=5000; Journal Mode=WAL;";
	}
}
