/*
 * Saves objects as XML files that keep a rollback copy. Before a write, the current .xml is
 * renamed to .oxml, and the .oxml is deleted only after a successful write. Loading tries the .xml
 * first, then falls back to the .oxml and renames it back to .xml on success. A file that throws
 * while being read is moved into an Unrecognized subfolder, and loads report their outcome through
 * LoadState.
 */
#region Usings

using System;
using System.IO;
using System.Threading;
using System.Xml;
using Brarovo.Framework.Common;
using Brarovo.Framework.Xml;
using log4net;

#endregion

namespace Brarovo.DAL
{
	public static class CashServerFileHelper
	{
		#region Class data

		private static readonly ILog Log = LogFactory.Instance.GetLogger (typeof (CashServerFileHelper));

		internal const string FileExtension = ".xml";
		private const string TmpFileExtension = ".oxml";

		private const string UnrecognizedDirName = "Unrecognized";
		private const string UnrecognizedFileNameFormat = "{0:yyyy-MM-dd_HH-mm-ss}_{1}";

		#endregion

		internal static void SaveToFileSafe(string dir, object obj, string fileNameWithoutExt)
		{
			var filePath = Path.Combine(dir, fileNameWithoutExt + FileExtension);
			var tmpfilepath = Path.Combine(dir, fileNameWithoutExt + TmpFileExtension);

			if (File.Exists(filePath))
			{
				// An old .oxml would make File.Move fail, so it is removed first and the current
				// file becomes the backup.
				TryDeleteFile(tmpfilepath);
				File.Move(filePath, tmpfilepath);
			}

			try
			{
				using (var fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None, 4096, FileOptions.WriteThrough))
				using (var sw = new StreamWriter(fs))
				{
					// Returning on failure here or in the catch below skips the final delete, so
					// the .oxml backup survives for LoadFromFileSafe to fall back on.
					if (!ObjectStateSaver.SaveObjectState<object>(sw, obj))
					{
						Log.Error(string.Format("Can not save object '{0}' to file '{1}'", obj.GetType(), filePath));
						return;
					}

					sw.Flush();
				}
			}
			catch (Exception ex)
			{
				Log.Error(string.Format("Can not save object '{0}' to file '{1}'", obj.GetType(), filePath), ex);
				return;
			}

			// Reached only after a successful write, when the backup is no longer needed.
			TryDeleteFile(tmpfilepath);
		}

		private static LoadState LoadFromFile(string filePath, Type objectType, out object obj)
		{
			obj = null;
			if (!File.Exists(filePath))
			{
				return LoadState.Missing;
			}

			try
			{
				using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				using (var sr = new StreamReader(fs))
				{
					return ObjectStateSaver.LoadObject<object>(new XmlTextReader(sr), objectType, ref obj);
				}
			}
			catch (Exception ex)
			{
				// Ошибка при десериализации
				Log.Error(@"Error on load object from file '" + filePath + @"'", ex);
				// Moving the bad file away lets the .oxml check in LoadFromFileSafe run in the
				// same call.
				MoveFileToUnrecognized(Path.GetDirectoryName(filePath), filePath);
				return LoadState.Corrupted;
			}
		}

		internal static LoadState LoadFromFileSafe(string dir, string fileNameWithoutExt, Type objectType, out object obj)
		{
			obj = null;
			try
			{
				string filepath = Path.Combine(dir, fileNameWithoutExt + FileExtension);
				string tmpfilepath = Path.Combine(dir, fileNameWithoutExt + TmpFileExtension);

				var ret = LoadState.Missing;

				if (File.Exists (filepath))
				{
					ret = LoadFromFile(filepath, objectType, out obj);
					if (ret == LoadState.Success)
						return ret;
				}

				// Reached when the .xml is missing or did not load, for example after a write that
				// failed partway, leaving the previous state only in the .oxml.
				if (File.Exists (tmpfilepath))
				{
					ret = LoadFromFile(tmpfilepath, objectType, out obj);
					Log.DebugFormat("File '{0}' restored from previous state", fileNameWithoutExt);
					if (ret == LoadState.Success)
					{
						// The .xml can still exist if it loaded with a non-Success state without
						// throwing. If this delete fails, File.Move throws and the load reports
						// FileReadingFailure.
						TryDeleteFile(filepath);
						File.Move(tmpfilepath, filepath);
						return ret;
					}
				}
				// When neither file loaded, this is the state from the last attempt, or Missing if
				// neither file exists.
				return ret;
			}
			catch (Exception ex)
			{
				Log.Error("Unhandled exception on '" + fileNameWithoutExt + "' loading", ex);
				return LoadState.FileReadingFailure;
			}
		}

		public static void MoveFileToUnrecognized(string rootFolder, string filePath)
		{
			try
			{
				Log.DebugFormat("Move file '{0}' to unrecognized", filePath);
				var dirPath = Path.Combine(rootFolder, UnrecognizedDirName);
				Directory.CreateDirectory(dirPath);
				// The local-time yyyy-MM-dd_HH-mm-ss prefix keeps repeated failures of one file
				// apart. A clash within the same second makes File.Move throw, which is only
				// logged.
				var unrecognizedFilePath = Path.Combine(
					dirPath,
					string.Format(UnrecognizedFileNameFormat, DateTime.Now, Path.GetFileName(filePath))
					);
				File.Move(filePath, unrecognizedFilePath);
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Can not move file '{0}' to unrecognized: {1}", filePath, ex);
			}
		}

		private static void TryDeleteFile(string filePath)
		{
			try
			{
				// Only UnauthorizedAccessException is retried, up to 10 attempts 500 ms apart
				// (about 4.5 s of sleeping). Any other exception, or the tenth failure, reaches
				// the outer catch and is only logged.
				int attempts = 1;
				while (true)
				{
					try
					{
						File.Delete (filePath);
						break;
					}
					catch (UnauthorizedAccessException)
					{
						TimeSpan sleepPeriod = TimeSpan.FromMilliseconds (500);
						if (attempts < 10)
						{
							Thread.Sleep (sleepPeriod);
							++attempts;
							continue;
						}
						throw;
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error (@"Can not delete file '" + filePath + @"'", ex);
			}
		}
	}
}
