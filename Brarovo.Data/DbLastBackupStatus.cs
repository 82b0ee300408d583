using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Статус последнего резервного копирования
	/// </summary>
	[DataClass("DbLastBackupStatus")]
	public class DbLastBackupStatus {
		/// <summary>
		/// Protected, so that the data layer can create empty instances.
		/// </summary>
		protected DbLastBackupStatus() {}

		/// <summary>
		/// All three flags are set together here; the setters can change each one on its own.
		/// </summary>
		public DbLastBackupStatus(bool autobackupsEnabled, bool lastFullBackupOK, bool lastPartLogBackupOK) {
			this.autobackupsEnabled = autobackupsEnabled;
			this.lastFullBackupOK = lastFullBackupOK;
			this.lastPartLogBackupOK = lastPartLogBackupOK;
		}
		
		private bool autobackupsEnabled;

		private bool lastFullBackupOK;

		private bool lastPartLogBackupOK;

		/// <summary>
		/// Включены ли автоматические резервные копии
		/// </summary>
		public bool AutobackupsEnabled {
			get { return autobackupsEnabled; }
			set { autobackupsEnabled = value; }
		}

		/// <summary>
		/// Удачно ли завершилось полное резервное копирование или сегодня было неудачное полное копирование, но цепочка не нарушена
		/// Если сегодня были неудачные попытки инкрементального копирования, но в целом копия еще работоспособна, то возвращает false
		/// </summary>
		public bool LastFullBackupOK {
			// False can also mean a problem with today's incremental backups, not only with the
			// full backup.
			get { return lastFullBackupOK; }
			set { lastFullBackupOK = value; }
		}

		/// <summary>
		/// Удачно ли завершилось частичное резервное копирование
		/// (true - если сегодня были только удачные попытки инкрементального копирования или если они выполнялись относительно недавно)
		/// </summary>
		public bool LastPartLogBackupOK {
			// True can also be returned when no attempts were made today but the last one was
			// recent.
			get { return lastPartLogBackupOK; }
			set { lastPartLogBackupOK = value; }
		}
	}
}
