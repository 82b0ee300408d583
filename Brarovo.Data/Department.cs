using System;
using System.Collections.Generic;

using Brarovo.Framework.Data;
using Brarovo.Common;

namespace Brarovo.Data
{
	/// <summary>
	/// Составная часть юридического лица.
	/// </summary>
	[DataClass("Department")]
	public class Department : DepartmentEntity
	{
		private string exchangeDirPath;

		/// <summary>
		/// Путь к папке обмена данными между буфером и сервером
		/// </summary>
		public string ExchangeDirPath { get { return exchangeDirPath; } set { exchangeDirPath = value;  } }

		private CashSystem cashSystem;

		/// <summary>
		/// Кассовая система подразделения
		/// </summary>
		public CashSystem CashSystem { get { return cashSystem; } set { cashSystem = value;  } }

		/// <summary>
		/// Null means no daily automatic unload is scheduled for this department.
		/// </summary>
		private System.Nullable<DateTime> unloadTime;

		/// <summary>
		/// Время ежедневной автоматической выгрузки
		/// </summary>
		public System.Nullable<DateTime> UnloadTime { get { return unloadTime; } set { unloadTime = value;  } }

		/// <summary>
		/// Null means no daily automatic load is scheduled.
		/// </summary>
		private System.Nullable<DateTime> loadTime;

		/// <summary>
		/// Время ежедневной автоматической загрузки
		/// </summary>
		public System.Nullable<DateTime> LoadTime { get { return loadTime; } set { loadTime = value;  } }

		/// <summary>
		/// Starts at false because of the initializer; per the property summary the client sets it
		/// to true and the system resets it after a full unload succeeds.
		/// </summary>
		[HasDefaultValue]
		private System.Nullable<bool> unloadNow = false;

		/// <summary>
		/// Выгружать ли полные данные из кассового сервера.
		/// Устанавливается клиентом в true(выгружать все) после потерянной авторизации (отключение, убывание широкой авторизации),
		/// возвращается системой в false(не выгружать все), как только выгрузка всех данных произведена успешно.
		/// </summary>
		public System.Nullable<bool> UnloadNow { get { return unloadNow; } set { unloadNow = value;  } }

		private RestaurantSection section;

		public RestaurantSection Section { get { return section; } set { section = value;  } }

		/// <summary>
		/// Null until assigned; no constructor shown creates this map, so readers must handle null.
		/// </summary>
		private System.Collections.Generic.Dictionary<Role, DateInterval> timeCorrectionMap;

		public System.Collections.Generic.Dictionary<Role, DateInterval> TimeCorrectionMap { get { return timeCorrectionMap; } set { timeCorrectionMap = value;  } }

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public Department() { }
		/// <summary>
		/// Passes the shared fields to DepartmentEntity and keeps only the exchange, cash system
		/// and schedule fields here; section, unloadNow and the correction map keep their defaults.
		/// </summary>
		public Department(Guid id,
			string description,
			string name,
			CorporatedEntity parent,
			string shortName,
			string departmentId,
			string address,
			string category1,
			string category2,
			string category3,
			string category4,
			string category5,
			DistributionAlgorithmType defaultDistributionAlgorithm,
			VerificationActAccountsFilter verificationActAccountsFilter,
			AccountingMethod accountingMethod,
			BusinessDateSettings businessDateSettings,
			OperationalDaySettings operationalDaySettings,
			string exchangeDirPath,
			CashSystem cashSystem,
			DateTime? unloadTime,
			DateTime? loadTime)
			: base (id, description, name, parent, shortName, departmentId, address, category1, category2, category3, category4, category5, defaultDistributionAlgorithm, verificationActAccountsFilter, accountingMethod, businessDateSettings, operationalDaySettings)
		{
			this.exchangeDirPath = exchangeDirPath;
			this.cashSystem = cashSystem;
			this.unloadTime = unloadTime;
			this.loadTime = loadTime;
		}

		/// <summary>
		/// Short form fills only the fields the base class marks NotNullField; names, addresses and
		/// categories stay null.
		/// </summary>
		public Department(Guid id, 
			DistributionAlgorithmType defaultDistributionAlgorithm, 
			VerificationActAccountsFilter verificationActAccountsFilter, 
			AccountingMethod accountingMethod, 
			BusinessDateSettings businessDateSettings, 
			OperationalDaySettings operationalDaySettings)
			: base(id, defaultDistributionAlgorithm, verificationActAccountsFilter, accountingMethod, businessDateSettings, operationalDaySettings)
        {  }

    }
}
