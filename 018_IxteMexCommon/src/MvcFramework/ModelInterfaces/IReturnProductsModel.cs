using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.MVCFramework.ModelInterfaces.Sections;
using Brarovo.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	/// <summary>Модель для управления списком возвращаемых блюд</summary>
	public interface IReturnProductsModel : IDisposable
	{
		/// <summary>
		/// Order number shown for the return; GroupOrderInfo covers the group order.
		/// </summary>
		OrderIdAndNum CurrentOrderInfo { get; }
		OrderIdAndNum GroupOrderInfo { get; }
		bool Storned { get; }
		DateTime? CloseTime { get; }
		int? CafeSessionNumber { get; }
		/// <summary>
		/// Items being returned.
		/// </summary>
		IReadOnlyObservableCollection<IReturnProductItem> Products { get; }
		ICashRegister CashRegister { get; }
		bool IsOrganizationDetailsVisible { get; }
		IClosedOrderBaseModel Order { get; }

		/// <summary>
		/// Adding and deleting goes through these calls, not through Products.
		/// </summary>
		void AddProduct(IReturnProductItem item);
		void DeleteProduct(IReturnProductItem item);

		/// <summary>
		/// Converts the items into return data for the given section.
		/// </summary>
		IReadOnlyCollection<ReturnProductData> ProductsToData(IRestaurantSection section);

		/// <summary>Выбранное блюдо</summary>
		IReturnProductItem SelectedProduct { get; set; }

		/// <summary>
		/// Menu to pick products from.
		/// </summary>
		IMenuModel Menu { get; }

		/// <summary>Показывать все блюда в меню</summary>
		bool ShowAllProductsInMenu { get; set; }

		/// <summary>Секция в меню</summary>
		ISectionModel Section { get; set; }

		/// <summary>Тип оплаты</summary>
		IPaymentType PaymentType { get; set; }

		/// <summary>Тип заказа</summary>
		IOrderType OrderType { get; set; }

		/// <summary>Налоговая система</summary>
		TaxationSystem TaxationSystem { get; set; }

		/// <summary>Полная сумма</summary>
		decimal FullSum { get; }

		/// <summary>Удаление с записью в отчёт</summary>
		bool WithWriteOff { get; set; }

		/// <summary>Валидны ли данные контрола</summary>
		bool IsValid { get; }

		/// <summary>Тип списания</summary>
		IRemovalType RemovalType { get; set; }

		/// <summary>Выбран субпродукт \ модификатор</summary>
		bool IsSelectedProductModifier { get; }

		/// <summary>Карта учета скидок и льгот</summary>
		OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

		/// <summary>"Карта учета скидок и льгот на уровне гостя</summary>
		IReadOnlyDictionary<Guid, OrganizationDetailsInfo> DetailedOrganizationDetailsInfo { get; set; }

		/// <summary>Показывает, что в возврате выбраны все элементы </summary>
		bool AllItemsSelected { get; }
	}
}
