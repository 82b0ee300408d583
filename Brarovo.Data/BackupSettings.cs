using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	// ReSharper disable BitModuleFieldAssignmentUses

	/// <summary>
	/// Настройки резервного копирования
	/// </summary>
	[DataClass("BackupSettings")]
	public class BackupSettings {
		/// <summary>
		/// The public parameterless constructor leaves every field at its default: null schedule
		/// and state, zero counts, and false flags.
		/// </summary>
		public BackupSettings() {}

		/// <summary>
		/// This constructor fills the obsolete schedule fields, and leaves BackupSchedule,
		/// BackupState, LastEventsPurge and ClearLogs at their defaults.
		/// </summary>
		public BackupSettings(BackupTimerSchedule schedule, DayTime backupTime, int dayOfWeek, int numberOfBackups, bool rebuildIndexes) {
			this.schedule = schedule;
			this.backupTime = backupTime;
			this.dayOfWeek = dayOfWeek;
			this.numberOfBackups = numberOfBackups;
			this.rebuildIndexes = rebuildIndexes;
		}

		/// <summary>
		/// Расписание резервного копирования
		/// </summary>
		private IncrementalBackupSchedule backupSchedule;

		/// <summary>
		/// Состояние резервного копирования
		/// </summary>
		private IncrementalBackupState backupState;

		/// <summary>
		/// Дата последней очистки лог-таблицы с событиями
		/// </summary>
		private DateTime? lastEventsPurge;

		#region Deprecated in Java code

		/// <summary>
		/// Расписание
		/// </summary>
		[Obsolete("Deprecated in Java code")]
		private BackupTimerSchedule schedule;

		/// <summary>
		/// Время, когда нужно сделать резервную копию
		/// </summary>
		[Obsolete("Deprecated in Java code")]
		private DayTime backupTime;

		/// <summary>
		/// День недели, когда нужно делать резервную копию (для еженедельных бэкапов)
		/// </summary>
		[Obsolete("Deprecated in Java code")]
		private int dayOfWeek;
		#endregion

		/// <summary>
		/// Колличество бекапов
		/// </summary>
		private int numberOfBackups;

		/// <summary>
		/// Проводить сжатие базы
		/// </summary>
		private bool rebuildIndexes;

		/// <summary>
		/// Default false. This is the only field here marked HasDefaultValue, so data stored
		/// without it reads back as false.
		/// </summary>
		[HasDefaultValue]
		private bool clearLogs;

		/// <summary>
		/// Расписание резервного копирования
		/// </summary>
		public IncrementalBackupSchedule BackupSchedule {
			// Code that reads this may get null, for example when the object was built by either
			// constructor shown.
			get { return backupSchedule; }
			set { backupSchedule = value; }
		}

		/// <summary>
		/// Состояние резервного копирования
		/// </summary>
		public IncrementalBackupState BackupState {
			// Null until it is assigned; neither constructor sets it.
			get { return backupState; }
			set { backupState = value; }
		}

		/// <summary>
		/// Дата последней очистки лог-таблицы с событиями
		/// </summary>
		public DateTime? LastEventsPurge {
			// Null means no purge has been recorded yet.
			get { return lastEventsPurge; }
			set { lastEventsPurge = value; }
		}

		/// <summary>
		/// Расписание
		/// </summary>
		[Obsolete("Deprecated in Java code")]
		public BackupTimerSchedule Schedule {
			get { return schedule; }
			set { schedule = value; }
		}

		/// <summary>
		/// Время, когда нужно сделать резервную копию
		/// </summary>
		[Obsolete("Deprecated in Java code")]
		public DayTime BackupTime {
			get { return backupTime; }
			set { backupTime = value; }
		}

		/// <summary>
		/// День недели, когда нужно делать резервную копию (для еженедельных бэкапов)
		/// </summary>
		[Obsolete("Deprecated in Java code")]
		public int DayOfWeek {
			// This is a plain int with no range check, and the numbering of weekdays is not set
			// here.
			get { return dayOfWeek; }
			set { dayOfWeek = value; }
		}

		/// <summary>
		/// Колличество бекапов
		/// </summary>
		public int NumberOfBackups {
			// No lower bound is checked, so zero or a negative number is stored as given.
			get { return numberOfBackups; }
			set { numberOfBackups = value; }
		}

		/// <summary>
		/// Проводить сжатие базы
		/// </summary>
		public bool RebuildIndexes {
			get { return rebuildIndexes; }
			set { rebuildIndexes = value; }
		}

		public bool ClearLogs {
			get { return clearLogs; }
			set { clearLogs = value; }
		}
	}
}
