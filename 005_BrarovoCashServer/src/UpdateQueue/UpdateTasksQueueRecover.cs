/*
 * Rebuilds the update task queue from the files left in a folder. A file whose name starts with
 * ServerUpdate is first tried as a server batch update; every file is otherwise tried as a task
 * chain. Files that yield neither are moved into an Unrecognized subfolder under a timestamped
 * name. Recovered chains are sorted by counter, creation date and tick count, the shared entity
 * counter is seeded from the largest counter, and the queue is built from the chains. An empty
 * folder or any failure gives an empty queue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Brarovo.Framework.Common;
using Wintellect.PowerCollections;

namespace Brarovo.CashServer.UpdateQueue
{
    public static class UpdateTasksQueueRecover
    {
        private const string UnrecognizedFolderName = "Unrecognized";
        /// <summary>
        /// The new name is the local time followed by the original file name, joined by an
        /// underscore. File.Move fails if a file with that name already exists, and that failure is
        /// only logged.
        /// </summary>
        private const string UnrecognizedFileNameFormat = "{0:dd.MM.yyyy_HH.mm.ss}_{1}";

        private static readonly LogWrapper logWrapper = new LogWrapper(typeof (UpdateTasksQueueRecover));

        private static log4net.ILog Log
        {
            get { return logWrapper.Log; }
        }

        /// <summary>
        /// Creates the subfolder when absent; Directory.CreateDirectory does nothing if it already
        /// exists.
        /// </summary>
        private static string CheckFolderForUnrecognizedFiles(string rootFolder)
        {
            string unrecognizedPath = Path.Combine(rootFolder, UnrecognizedFolderName);

            Directory.CreateDirectory(unrecognizedPath);

            return unrecognizedPath;
        }

        public static void MoveFileToUnrecognized(string rootFolder, string filePath)
        {
            try
            {
                Log.DebugFormat("Move file '{0}' to unrecognized", filePath);

                string unrecognizedPath = Path.Combine(
                    CheckFolderForUnrecognizedFiles(rootFolder),
                    string.Format(UnrecognizedFileNameFormat, DateTime.Now, Path.GetFileName(filePath)));

                File.Move(filePath, unrecognizedPath);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed so one bad file does not stop recovery; the
                // file then stays where it was.
                Log.ErrorFormat("Can not move file '{0}' to unrecognized: {1}", filePath, ex);
            }
        }

        /// <summary>
        /// Returns false both when loading throws and when the result is null or not a T.
        /// </summary>
        private static bool RestoreAs<T>(string filePath, out T obj) where T : class
        {
            obj = null;

            try
            {
                obj = ObjectSerializationHelper.LoadObject(null, filePath, typeof(T), false) as T;

                return obj != null;
            }
            catch
            {
                return false;
            }
        }

        private static void TryRecoveryFile(string rootFolder, string filePath, ICollection<UpdateTasksChain> chains)
        {
            try
            {
                ServerBatchUpdate serverUpdate;
                UpdateTasksChain chain;

                // The name prefix decides which type is tried first. A ServerUpdate file that
                // fails as a batch update still gets a second try as a chain.
                if (Path.GetFileName(filePath).StartsWith("ServerUpdate") &&
                    RestoreAs(filePath, out serverUpdate))
                {
                    Log.DebugFormat("File '{0}' restored as ServerBatchUpdate", filePath);
                    chains.Add(new UpdateTasksChain(serverUpdate));
                }
                else if (RestoreAs(filePath, out chain))
                {
                    Log.DebugFormat("File '{0}' restored as UpdateTasksChain", filePath);
                    chains.Add(chain);
                }
                else
                    MoveFileToUnrecognized(rootFolder, filePath);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Unhandled exception on recovery file '{0}': {1}", filePath, ex);
                MoveFileToUnrecognized(rootFolder, filePath);
            }
        }

        /// <summary>
        /// Orders by Counter, then CreatedDate, then TickCount, each ascending; the later keys
        /// matter only on ties.
        /// </summary>
        private static int CompareChains(UpdateTasksChain x, UpdateTasksChain y)
        {
            int rv = x.Counter.CompareTo(y.Counter);

            if (rv != 0)
                return rv;

            rv = x.CreatedDate.CompareTo(y.CreatedDate);

            if (rv != 0)
                return rv;

            return x.TickCount.CompareTo(y.TickCount);
        }

        internal static IUpdateTasksQueue Recover(string rootDir, UpdateQueueContext updateQueueContext)
        {
            Stopwatch timer = Stopwatch.StartNew();

            IUpdateTasksQueue updateTasksQueue;
            try
            {
                Log.Info(" vvvvvvvvvvvvv Start recovery UpdateQueue vvvvvvvvvvvvv ");

                string[] files = Directory.GetFiles(rootDir);
                Log.InfoFormat("Files found: {0}", files.Length);

                if (files.Length == 0)
                    updateTasksQueue = new UpdateTasksQueue(updateQueueContext);
                else
                {
                    List<UpdateTasksChain> chains = new List<UpdateTasksChain>();

                    foreach (string filePath in files)
                        TryRecoveryFile(rootDir, filePath, chains);

                    // Closed chains are counted as recovered server updates and the rest as plain
                    // task chains. Files that produced no chain were moved aside.
                    int restoredUpdates = chains.Count(chain => chain.Closed);
                    Log.InfoFormat("Server updates recovered: {0}", restoredUpdates);
                    Log.InfoFormat("Tasks chains recovered: {0}", chains.Count - restoredUpdates);
                    Log.InfoFormat("Moved to recognized: {0}", files.Length - chains.Count);

                    Log.Info("Sort chains");
                    chains.Sort(Algorithms.GetComparerFromComparison<UpdateTasksChain>(CompareChains));

                    // Seeds the shared DateOrderedEntity counter from the largest recovered
                    // Counter; this is skipped when no file was recovered.
                    if (chains.Count > 0)
                        DateOrderedEntity.InitCounter(chains.Max(chain => chain.Counter));

                    updateTasksQueue = new UpdateTasksQueue(updateQueueContext, chains);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Unhandled exception on update tasks queue recovery.", ex);
                updateTasksQueue = new UpdateTasksQueue(updateQueueContext);
            }

            timer.Stop();

            Log.InfoFormat(" ^^^^^^^^^^^^^^^ Recovery finisned at {0} ms ^^^^^^^^^^^^^^ ", timer.ElapsedMilliseconds);

            return updateTasksQueue;
        }
    }
}
