/*
 * Defines five fixed backup kinds as enum-like instances. Each carries a name, a kind string and
 * optional backup and restore option strings. Parse turns a name back into its instance, and
 * VALUES lists all five.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Типы резевного копирования базы данных
	/// </summary>
	[DataClass("DatabaseBackupType")]
	[EnumClass]
	public class DatabaseBackupType {
		/// <summary>
		/// Several constants share a kind: DATABASE and DATABASE_DIFFERENTIAL both carry
		/// "DATABASE", LOG and LOG_TAIL both carry "LOG", and UNSUPPORTED carries null.
		/// </summary>
		private readonly string type;

		/// <summary>
		/// This is null for DATABASE, LOG and UNSUPPORTED. For LOG_TAIL the backup and restore
		/// options differ ("NORECOVERY" versus "RECOVERY"), so the two fields cannot be merged.
		/// </summary>
		private readonly string backupOptions;

		private readonly string restoreOptions;

		private readonly string __value;

		private DatabaseBackupType(string __value, string type, string backupOptions, string restoreOptions) {
			this.__value = __value;
			this.type = type;
			this.backupOptions = backupOptions;
			this.restoreOptions = restoreOptions;
		}

		/// <summary>
		/// Полная резервная копия
		/// </summary>
		public static readonly DatabaseBackupType DATABASE = new DatabaseBackupType("DATABASE", "DATABASE", null, null);

		/// <summary>
		/// Полная резервная копия с изменениями после прошлой полной
		/// </summary>
		public static readonly DatabaseBackupType DATABASE_DIFFERENTIAL = new DatabaseBackupType("DATABASE_DIFFERENTIAL", "DATABASE", "DIFFERENTIAL", "DIFFERENTIAL");

		/// <summary>
		/// Резервная копия журнала транзакций
		/// </summary>
		public static readonly DatabaseBackupType LOG = new DatabaseBackupType("LOG", "LOG", null, null);

		/// <summary>
		/// Резервная копия хвоста журнала транзакций
		/// </summary>
		public static readonly DatabaseBackupType LOG_TAIL = new DatabaseBackupType("LOG_TAIL", "LOG", "NORECOVERY", "RECOVERY");

		/// <summary>
		/// Has no kind and no options, so reading Type, BackupOptions or RestoreOptions on it
		/// returns null.
		/// </summary>
		public static readonly DatabaseBackupType UNSUPPORTED = new DatabaseBackupType("UNSUPPORTED", null, null, null);

		/// <summary>
		/// Matching is exact and case-sensitive; any other string, null included, throws
		/// ArgumentException.
		/// </summary>
		public static DatabaseBackupType Parse(string value) {
			switch (value) {
				case "DATABASE":
					return DATABASE;
				case "DATABASE_DIFFERENTIAL":
					return DATABASE_DIFFERENTIAL;
				case "LOG":
					return LOG;
				case "LOG_TAIL":
					return LOG_TAIL;
				case "UNSUPPORTED":
					return UNSUPPORTED;
				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>
		/// A new array is built on each read, in declaration order.
		/// </summary>
		public static DatabaseBackupType[] VALUES {
			get { return new DatabaseBackupType[] { DATABASE, DATABASE_DIFFERENTIAL, LOG, LOG_TAIL, UNSUPPORTED }; }
		}

		public string _Value {
			get { return __value; }
		}

		public override string ToString() {
			return __value;
		}

		public string Type {
			get { return type; }
		}

		public string BackupOptions {
			get { return backupOptions; }
		}

		public string RestoreOptions {
			get { return restoreOptions; }
		}
	}
}
