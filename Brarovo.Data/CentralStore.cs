using Brarovo.Framework.Data;
using System;
using Vocab.Brarovo.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Структурный узел "Центральный склад".
	/// </summary>
	[DataClass(VocabTypes.CentralStore)]
	public class CentralStore : DepartmentEntity
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		protected CentralStore() : base()
		{
		}

		/// <summary>Инициализирует новый экземпляр класса CentralStore</summary>
		/// <param name="id">Начальное значение свойства PersistedEntity.Id</param>
		/// <param name="description">Начальное значение свойства CorporatedEntity.Description</param>
		/// <param name="name">Начальное значение свойства CorporatedEntity.Name</param>
		/// <param name="parent">Начальное значение свойства CorporatedEntity.Parent</param>
		/// <param name="shortName">Начальное значение свойства DepartmentEntity.ShortName</param>
		/// <param name="departmentId">Начальное значение свойства DepartmentEntity.DepartmentId</param>
		/// <param name="address">Начальное значение свойства DepartmentEntity.Address</param>
		/// <param name="category1">Начальное значение свойства DepartmentEntity.Category1</param>
		/// <param name="category2">Начальное значение свойства DepartmentEntity.Category2</param>
		/// <param name="category3">Начальное значение свойства DepartmentEntity.Category3</param>
		/// <param name="category4">Начальное значение свойства DepartmentEntity.Category4</param>
		/// <param name="category5">Начальное значение свойства DepartmentEntity.Category5</param>
		/// <param name="defaultDistributionAlgorithm">Начальное значение свойства DepartmentEntity.DefaultDistributionAlgorithm</param>
		/// <param name="verificationActAccountsFilter">Начальное значение свойства DepartmentEntity.VerificationActAccountsFilter</param>
		/// <param name="accountingMethod">Начальное значение свойства DepartmentEntity.AccountingMethod</param>
		/// <param name="businessDateSettings">Начальное значение свойства DepartmentEntity.BusinessDateSettings</param>
		/// <param name="operationalDaySettings">Начальное значение свойства DepartmentEntity.OperationalDaySettings</param>
		public CentralStore(System.Guid id, string description, string name, CorporatedEntity parent, string shortName, string departmentId, string address, string category1, string category2, string category3, string category4, string category5, DistributionAlgorithmType defaultDistributionAlgorithm, VerificationActAccountsFilter verificationActAccountsFilter, AccountingMethod accountingMethod, BusinessDateSettings businessDateSettings, OperationalDaySettings operationalDaySettings) : base(id, description, name, parent, shortName, departmentId, address, category1, category2, category3, category4, category5, defaultDistributionAlgorithm, verificationActAccountsFilter, accountingMethod, businessDateSettings, operationalDaySettings)
		{
		}

		/// <summary>Инициализирует новый экземпляр класса CentralStore</summary>
		/// <param name="id">Начальное значение свойства PersistedEntity.Id</param>
		/// <param name="defaultDistributionAlgorithm">Начальное значение свойства DepartmentEntity.DefaultDistributionAlgorithm</param>
		/// <param name="verificationActAccountsFilter">Начальное значение свойства DepartmentEntity.VerificationActAccountsFilter</param>
		/// <param name="accountingMethod">Начальное значение свойства DepartmentEntity.AccountingMethod</param>
		/// <param name="businessDateSettings">Начальное значение свойства DepartmentEntity.BusinessDateSettings</param>
		/// <param name="operationalDaySettings">Начальное значение свойства DepartmentEntity.OperationalDaySettings</param>
		public CentralStore(System.Guid id, DistributionAlgorithmType defaultDistributionAlgorithm, VerificationActAccountsFilter verificationActAccountsFilter, AccountingMethod accountingMethod, BusinessDateSettings businessDateSettings, OperationalDaySettings operationalDaySettings) : base(id, defaultDistributionAlgorithm, verificationActAccountsFilter, accountingMethod, businessDateSettings, operationalDaySettings)
		{
		}
	}
}
