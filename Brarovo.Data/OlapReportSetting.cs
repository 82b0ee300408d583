using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using OlapReports = Brarovo.Data.OlapReports;

namespace Brarovo.Data {
	/// <summary>
	/// Настройки отчета олап
	/// </summary>
	[DataClass("OlapReportSetting")]
	[RootEntity]
	public class OlapReportSetting : LocalizableNamePersistedEntity {
		/// <summary>
		/// Deprecated in Java code
		/// </summary>
		[Obsolete("Deprecated in Java code")]
		private string reportId;
		/// <summary>
		/// Required; the setter rejects null, but the RPC constructor leaves it null until it is
		/// filled.
		/// </summary>
		[NotNullField]
		private OlapReports reportType;
		/// <summary>
		/// Name under which the layout is saved in the system.
		/// </summary>
		private string systemName;
		[NotNullField]
		[HasDefaultValue]
		private readonly List<string> groupByRowFields = new List<string>();
		[NotNullField]
		[HasDefaultValue]
		private readonly List<string> groupByColFields = new List<string>();
		[NotNullField]
		[HasDefaultValue]
		private readonly List<string> aggregateFields = new List<string>();
		/// <summary>
		/// Keyed by field name, so each field holds at most one filter condition.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly Dictionary<string, FilterCriteria> filters = new Dictionary<string, FilterCriteria>();
		/// <summary>
		/// May be null.
		/// </summary>
		private User owner;
		/// <summary>
		/// New layouts are visible to all users unless this is cleared.
		/// </summary>
		[HasDefaultValue]
		private bool isShared = true;

		/// <summary>
		/// Deprecated in Java code
		/// </summary>
		[Obsolete("Deprecated in Java code")]
		public string ReportId { get { return reportId; } set { reportId = value; } }

		/// <summary>
		/// Тип отчета
		/// </summary>
		public OlapReports ReportType {
			get { return reportType; }
			set {
				if(value == null)
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				reportType = value;
			}
		}

		/// <summary>
		/// Имя для сохранения настроек в системе
		/// </summary>
		public string SystemName { get { return systemName; } set { systemName = value; } }

		/// <summary>
		/// Группировка по строкам
		/// </summary>
		public List<string> GroupByRowFields { get { return groupByRowFields; } }

		/// <summary>
		/// Группировка по колонкам
		/// </summary>
		public List<string> GroupByColFields { get { return groupByColFields; } }

		/// <summary>
		/// Показываемые поля
		/// </summary>
		public List<string> AggregateFields { get { return aggregateFields; } }

		/// <summary>
		/// Настройки фильтрации
		/// </summary>
		public Dictionary<string, FilterCriteria> Filters { get { return filters; } }

		/// <summary>
		/// Пользователь-владелец отчета
		/// </summary>
		public User Owner { get { return owner; } set { owner = value; } }

		/// <summary>
		/// Доступна всем пользователям
		/// </summary>
		public bool IsShared { get { return isShared; } set { isShared = value; } }

		/// <summary>
		/// Leaves reportType null, so an instance built this way breaks the NotNull rule until the
		/// type is assigned.
		/// </summary>
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public OlapReportSetting() { }

		/// <summary>
		/// Does not check reportType, unlike the property setter, so a null passed here is stored
		/// as it is.
		/// </summary>
		public OlapReportSetting(Guid id, LocalizableValue name, OlapReports reportType) : base(id, name) {
			this.reportType = reportType;
		}
	}
}
