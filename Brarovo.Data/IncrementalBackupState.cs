using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Состояние резервного копирования
	/// </summary>
	[DataClass("IncrementalBackupState")]
	public class IncrementalBackupState {
		public IncrementalBackupState() {}

		/// <summary>
		/// Any of the values may be null; a null date means that kind of backup has not been
		/// recorded.
		/// </summary>
		public IncrementalBackupState(string backupDirectoryPath, DateTime? fullBackupDate, DateTime? lastDiffBackupDate, DateTime? lastLogBackupDate) {
			this.backupDirectoryPath = backupDirectoryPath;
			this.fullBackupDate = fullBackupDate;
			this.lastDiffBackupDate = lastDiffBackupDate;
			this.lastLogBackupDate = lastLogBackupDate;
		}

		/// <summary>
		/// Путь к папке с резервными копиями. Если не указан, используется путь к главному файлу БД (относительный путь к директории базы данных).
		/// </summary>
		private string backupDirectoryPath;

		/// <summary>
		/// Дата выполнения полной резервной копии базы данных 
		/// </summary>
		private DateTime? fullBackupDate;

		/// <summary>
		/// Дата выполнения резервной копии базы данных с изменениями после прошлой полной 
		/// </summary>
		private DateTime? lastDiffBackupDate;

		/// <summary>
		/// Дата выполнения последней резервной копии журнала транзакций
		/// </summary>
		private DateTime? lastLogBackupDate;

		/// <summary>
		/// Путь к папке с резервными копиями. Если не указан, используется путь к главному файлу БД (относительный путь к директории базы данных).
		/// </summary>
		public string BackupDirectoryPath {
			get { return backupDirectoryPath; }
			// Null or unset means backups go next to the main database file.
			set { backupDirectoryPath = value; }
		}

		/// <summary>
		/// Дата выполнения полной резервной копии базы данных 
		/// </summary>
		public DateTime? FullBackupDate {
			get { return fullBackupDate; }
			// The date of the last full backup.
			set { fullBackupDate = value; }
		}

		/// <summary>
		/// Дата выполнения резервной копии базы данных с изменениями после прошлой полной 
		/// </summary>
		public DateTime? LastDiffBackupDate {
			get { return lastDiffBackupDate; }
			// Differential backups are taken relative to the last full backup.
			set { lastDiffBackupDate = value; }
		}

		/// <summary>
		/// Дата выполнения последней резервной копии журнала транзакций
		/// </summary>
		public DateTime? LastLogBackupDate {
			get { return lastLogBackupDate; }
			// The date of the last transaction-log backup.
			set { lastLogBackupDate = value; }
		}
	}
}
