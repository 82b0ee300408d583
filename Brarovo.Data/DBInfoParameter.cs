using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Параметры общей информации по базе данных
	/// </summary>
	[DataClass("DBInfoParameter")]
	[EnumClass]
	public class DBInfoParameter : LocalizableName<DBInfoParameter> {
		/// <summary>
		/// Holds the constant's name, which is also what Parse expects.
		/// </summary>
		private readonly string __value;
		/// <summary>
		/// Worked out once in the constructor, for example "DBINFOPARAMETER_NAME_LOG_SIZE" for
		/// LOG_SIZE.
		/// </summary>
		private readonly string __nameResId;

		/// <summary>
		/// Private: the ten static fields below are the only instances. A new constant needs a
		/// matching localisation resource.
		/// </summary>
		private DBInfoParameter(string __value) {
			this.__value = __value;
			// The name of the localised resource is built from the constant name, so renaming a
			// constant also renames its resource key.
			__nameResId = "DBINFOPARAMETER_NAME_" + __value;
		}

		/// <summary>
		/// Размер файла базы данных
		/// </summary>
		public static readonly DBInfoParameter DBFILE_SIZE = new DBInfoParameter("DBFILE_SIZE");

		/// <summary>
		/// Размер занимаемый таблицами данных
		/// </summary>
		public static readonly DBInfoParameter DATA_SIZE = new DBInfoParameter("DATA_SIZE");

		/// <summary>
		/// Размер занимаемый индексами
		/// </summary>
		public static readonly DBInfoParameter INDEXES_SIZE = new DBInfoParameter("INDEXES_SIZE");

		/// <summary>
		/// Размер журнала транзакций
		/// </summary>
		public static readonly DBInfoParameter LOG_SIZE = new DBInfoParameter("LOG_SIZE");

		/// <summary>
		/// Полный путь к файлу базы данных
		/// </summary>
		public static readonly DBInfoParameter DB_FILE_NAME = new DBInfoParameter("DB_FILE_NAME");

		/// <summary>
		/// Свободное место на диске где находится база данных
		/// </summary>
		public static readonly DBInfoParameter DB_DISC_FREE_SPACE = new DBInfoParameter("DB_DISC_FREE_SPACE");

		/// <summary>
		/// Количество транзакций в базе
		/// </summary>
		public static readonly DBInfoParameter TRANSACTION_COUNT = new DBInfoParameter("TRANSACTION_COUNT");

		/// <summary>
		/// Количество событий
		/// </summary>
		public static readonly DBInfoParameter EVENTS_COUNT = new DBInfoParameter("EVENTS_COUNT");

		/// <summary>
		/// Путь к папке резервных копий
		/// </summary>
		public static readonly DBInfoParameter BACKUP_PATH = new DBInfoParameter("BACKUP_PATH");

		/// <summary>
		/// Дисковое пространство в месте резервных копий
		/// </summary>
		public static readonly DBInfoParameter BACKUP_DISC_FREE_SPACE = new DBInfoParameter("BACKUP_DISC_FREE_SPACE");

		/// <summary>
		/// The case strings must match the constructor arguments exactly; a new constant also needs
		/// a case here and an entry in VALUES. Unknown or null input throws.
		/// </summary>
		public static DBInfoParameter Parse(string value) {
			switch (value) {
				case "DBFILE_SIZE":
					return DBFILE_SIZE;
				case "DATA_SIZE":
					return DATA_SIZE;
				case "INDEXES_SIZE":
					return INDEXES_SIZE;
				case "LOG_SIZE":
					return LOG_SIZE;
				case "DB_FILE_NAME":
					return DB_FILE_NAME;
				case "DB_DISC_FREE_SPACE":
					return DB_DISC_FREE_SPACE;
				case "TRANSACTION_COUNT":
					return TRANSACTION_COUNT;
				case "EVENTS_COUNT":
					return EVENTS_COUNT;
				case "BACKUP_PATH":
					return BACKUP_PATH;
				case "BACKUP_DISC_FREE_SPACE":
					return BACKUP_DISC_FREE_SPACE;
				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>
		/// Returns a fresh array each time, in the order the constants are declared.
		/// </summary>
		public static DBInfoParameter[] VALUES {
			get {
				return new DBInfoParameter[] {
					DBFILE_SIZE, DATA_SIZE, INDEXES_SIZE, LOG_SIZE, DB_FILE_NAME, DB_DISC_FREE_SPACE,
					TRANSACTION_COUNT, EVENTS_COUNT, BACKUP_PATH, BACKUP_DISC_FREE_SPACE
				};
			}
		}

		public string _Value {
			get { return __value; }
		}

		/// <summary>
		/// Supplies the key that LocalizableName uses to look up the display name.
		/// </summary>
		public override string NameResId {
			get { return __nameResId; }
		}
	}
}
