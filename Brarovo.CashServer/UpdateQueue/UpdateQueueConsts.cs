/*
 * Names used by update-queue persistence: a save folder, two file-name prefixes and the file
 * extension.
 */
namespace Brarovo.CashServer.UpdateQueue {
	internal static class UpdateQueueConsts
	{
		public const string SaveDirName = "UpdateQueue";
		public const string UpdateTasksChainFilePrefix = "OpenChain";
		public const string ServerBatchUpdateFilePrefix = "ServerUpdate";
		public const string FileExt = ".xml";
	}
}
