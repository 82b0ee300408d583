using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Расписание резервного копирования
	/// </summary>
	[DataClass("IncrementalBackupSchedule")]
	public class IncrementalBackupSchedule {
		public IncrementalBackupSchedule() {}

		/// <summary>
		/// Passing null means the server's current date is taken as the base.
		/// </summary>
		public IncrementalBackupSchedule(DateTime? baseDate) {
			this.baseDate = baseDate;
		}

		/// <summary>
		/// Дата, считающаяся "нулевой" для данного расписания.
		/// Все смещения по времени считаются относительно данной даты.
		/// Если dateBase == null, считать базовой датой текущую дату сервера 
		/// </summary>
		private DateTime? baseDate;

		/// <summary>
		/// Интервалы уровней резервного копирования. Задают желаемый интервал между бэкапами данных уровней
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly Dictionary<DatabaseBackupType, long> intervals = new Dictionary<DatabaseBackupType, long>();

		/// <summary>
		/// Дата, считающаяся "нулевой" для данного расписания.
		/// Все смещения по времени считаются относительно данной даты.
		/// Если dateBase == null, считать базовой датой текущую дату сервера
		/// </summary>
		public DateTime? BaseDate {
			// Null means the server's current date is the base date.
			get { return baseDate; }
			set { baseDate = value; }
		}

		/// <summary>
		/// Интервалы уровней резервного копирования. Задают желаемый интервал между бэкапами данных уровней
		/// </summary>
		public Dictionary<DatabaseBackupType, long> Intervals {
			// The same dictionary is returned each time, never null; it is keyed by the
			// DatabaseBackupType instances. The unit of the long values is not stated.
			get { return intervals; }
		}
	}
}
