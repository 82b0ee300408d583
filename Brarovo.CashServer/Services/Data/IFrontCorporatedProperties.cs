using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Common.Currency;

namespace Brarovo.CashServer.Services.Data {
	/// <summary>
	/// Company and legal details of the department, used on printed documents and fiscal data.
	/// </summary>
	public interface IFrontCorporatedProperties : IFrontEntity {
		/// <summary>
		/// Юридическое название компании.
		/// </summary>
		string LegalName { get; }

		/// <summary>
		/// Юридический адрес компании.
		/// </summary>
		string LegalAddress { get; }

		/// <summary>
		/// Юридический адрес компании. Структурированная версия.
		/// </summary>
		ILegalAddress DetailedAddress { get; }

		/// <summary>
		/// Фактический адрес компании (в т.ч. на печать).
		/// </summary>
		string Address { get; }

		/// <summary>
		/// ИНН компании.
		/// </summary>
		string TaxId { get; }

		/// <summary>
		/// Код причины постановки на учет плательщика в налоговых органах Российской Федерации в качестве крупнейшего налогоплательщика 
		/// (экономического либо обособленного) в мест его (их) нахождения.
		/// </summary>
		string AccountingReasonCode { get; }

		/// <summary>
		/// Регистрационный номер хозяйствующего субъекта / Регистрационный номер налоговой инспекции.
		/// </summary>
		[Obsolete("Будет удалено в следующих релизах. Вместо этого свойства используйте RestaurantProperties.RegistrationNumber")]
		string RegistrationNumber { get; }

		/// <summary>
		/// Наименование фирмы (предприятия, организации).
		/// </summary>
		string CompanyName { get; }

		/// <summary>
		/// Руководитель (фамилия, инициалы, должность).
		/// </summary>
		string Leader { get; }

		/// <summary>
		/// Бухгалтер (фамилия, инициалы, должность).
		/// </summary>
		string Accountant { get; }

		/// <summary>
		/// Код вида хозяйственной деятельности по классификатору общероссийского классификатора видов экономической деятельности.
		/// </summary>
		string BusinessClassificationCode { get; }

		/// <summary>
		/// Код по классификатору видов экономической деятельности.
		/// </summary>
		string EconomicActivityClassificationCode { get; }

		/// <summary>
		/// Наименование банка.
		/// </summary>
		string Bank { get; }

		/// <summary>
		/// Номер расчетного счета организации.
		/// </summary>
		string SettlementAccount { get; }

		/// <summary>
		/// БИК банка.
		/// </summary>
		string Bik { get; }

		/// <summary>
		/// Номер корреспондентского счета.
		/// </summary>
		string CorrespondentAccount { get; }

		/// <summary>
		/// Телефон (телефоны)
		/// </summary>
		string Phone { get; }

		/// <summary>
		/// Id заведения.
		/// </summary>
		Guid CorporationId { get; }

		/// <summary>
		/// Id подразделения.
		/// </summary>
		Guid DepartmentId { get; }

		/// <summary>
		/// Код подразделения.
		/// </summary>
		string DepartmentCode { get; }

		/// <summary>
		/// Валюта корпоративного расчета.
		/// </summary>
		ICurrency Currency { get; }

		/// <summary>
		/// Округлять сумму блюд для гостя.
		/// </summary>
		bool RoundCostForGuests { get; }

		/// <summary>
		/// Округлять цены за единицу для гостя.
		/// </summary>
		bool RoundPricePerUnitForGuests { get; }

		/// <summary>
		/// Account to which VAT amounts are posted.
		/// </summary>
		IAccount NdsAccount { get; }

		/// <summary>
		/// Настройка согласия для обработки персональных данных
		/// </summary>
		PersonalDataProcessingSettings PersonalDataProcessingSettings { get; }

		/// <summary>
		/// Настройка отображения адреса на чеке.
		/// </summary>
		AddressShowTypeSettings AddressShowTypeSettings { get; }

		/// <summary>
		/// Пользовательские названия курсов для подразделения
		/// </summary>
		IReadOnlyDictionary<int, string> CourseCustomNames { get; }
		
		/// <summary>
		/// Дата регистрации
		/// </summary>
		DateTime? RegistrationDate { get; }
	}
}
