using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Информация о бэкапе базы данных
	/// </summary>
	[DataClass("DBBackupInfo")]
	public class DBBackupInfo {
		/// <summary>
		/// The data layer creates instances through this protected constructor; other code must use
		/// the public one.
		/// </summary>
		protected DBBackupInfo() {}

		/// <summary>
		/// The constructor leaves Mode and SystemVersion unset, so they must be assigned afterwards
		/// if they are needed.
		/// </summary>
		public DBBackupInfo(string fileName, DateTime? date, long fullSize, User user) {
			this.fileName = fileName;
			this.date = date;
			this.fullSize = fullSize;
			this.user = user;
		}

		/// <summary>
		/// Имя файла с резервной копией, включая полный путь
		/// </summary>
		private string fileName;

		/// <summary>
		/// Дата создания резервной копии
		/// </summary>
		private DateTime? date;

		/// <summary>
		/// Режим резервного копирования
		/// </summary>
		private BackupMode mode;

		/// <summary>
		/// Ёмкость базы данных в байтах
		/// </summary>
		private long fullSize;

		/// <summary>
		/// Пользователь, сделавший резервную копию (может быть пустым)
		/// </summary>
		private User user;

		/// <summary>
		/// Stays null unless it is set through SystemVersion.
		/// </summary>
		private string systemVersion;

		/// <summary>
		/// Имя файла с резервной копией, включая полный путь
		/// </summary>
		public string FileName {
			get { return fileName; }
			// Holds the full path, not only the file name.
			set { fileName = value; }
		}

		/// <summary>
		/// Дата создания резервной копии
		/// </summary>
		public DateTime? Date {
			get { return date; }
			// Null means the creation date is not known.
			set { date = value; }
		}

		/// <summary>
		/// Режим резервного копирования
		/// </summary>
		public BackupMode Mode {
			get { return mode; }
			set { mode = value; }
		}

		/// <summary>
		/// Ёмкость базы данных в байтах
		/// </summary>
		public long FullSize {
			// The size is in bytes and held as a long, so sizes above 2 GB fit.
			get { return fullSize; }
			set { fullSize = value; }
		}

		/// <summary>
		/// Пользователь, сделавший резервную копию (может быть пустым)
		/// </summary>
		public User User {
			get { return user; }
			// May be null when no user made the backup.
			set { user = value; }
		}

		/// <summary>
		/// Номер версии системы, на момент выполнения резервного копирования
		/// </summary>
		public string SystemVersion {
			get { return systemVersion; }
			set { systemVersion = value; }
		}
	}
}
