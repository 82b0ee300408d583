using System.Collections.Generic;
using System.Xml.Serialization;
using Brarovo.CashServer.Services.Helpers;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// How the taxation system is chosen: by order type, by cooking place type, or by both.
	/// </summary>
	public interface ITaxationSystemsSettings
	{
		/// <summary>
		/// Nested lookup keyed first by cooking place type and then by order type.
		/// </summary>
		IReadOnlyDictionary<ICookingPlaceType, Dictionary<IOrderType, Brarovo.Data.TaxationSystem>> TaxSystemsByOrderTypeAndCookingPlaceType { get; }

		/// <summary>
		/// Схемы налогообложения для типов заказа
		/// </summary>
		IReadOnlyDictionary<IOrderType, Brarovo.Data.TaxationSystem> TaxSystemsByOrderType { get; }

		/// <summary>
		/// Схемы налогообложения для вида кухни
		/// </summary>
		IReadOnlyDictionary<ICookingPlaceType, Brarovo.Data.TaxationSystem> TaxSystemsByCookingPlaceType { get; }

		/// <summary>
		/// Схемы налогообложения для предоплаты на эквайринге
		/// </summary>
		IReadOnlyDictionary<IOrderType, Brarovo.Data.TaxationSystem> TaxSystemsByOrderTypeForPrepay { get; }

		/// <summary>
		/// Общая схема налогообложения
		/// </summary>
		Brarovo.Data.TaxationSystem TaxationSystem { get; }

		/// <summary>
		/// Общая схема налогообложения для предоплаты
		/// </summary>
		Brarovo.Data.TaxationSystem TaxationSystemForPrepay { get; }

		/// <summary>
		/// Признак ручного выбора схемы налогообложения для предоплаты
		/// </summary>
		bool IsManuallySelectionTaxationSystemForPrepay { get; }

		/// <summary>
		/// Признак использования настроек определения схемы налогообложения по типу заказа
		/// </summary>
		bool IsTaxationSystemByOrderType { get; }

		/// <summary>
		/// Признак использования настроек определения схемы налогообложения по виду кухни
		/// </summary>
		bool IsTaxationSystemByCookingPlaceType { get; }
	}
}
