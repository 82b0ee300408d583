using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems
{
    /// <summary>
    /// Editor for a compound dish with a primary and a secondary component.
    /// </summary>
    public interface ICompoundOrderItemEditModel
	{
		ICompoundOrderItemBuilder Builder { get; }

		/// <summary>
		/// Шкала цен на основе выбранного продукта и привязанных к нему модификаторов и компонентов.
		/// </summary>
		IProductScale ProductScale { get; }
		
		/// <summary>
		/// Основной компонент составного блюда.
		/// </summary>
		ICompoundItemComponentEditModel PrimaryComponent { get; }

		/// <summary>
		/// Доступные размеры продукта.
		/// </summary>
		ReadOnlyObservableCollection<IProductSizeModel> AvailableSizes { get; }

		/// <summary>
		/// Общие модификаторы.
		/// </summary>
		ReadOnlyObservableCollection<ICompoundItemModifierGroupModel> CommonModifierGroups { get; }

		/// <summary>
		/// All sizes of the product scale, not only the available ones in AvailableSizes.
		/// </summary>
		ReadOnlyCollection<IProductSize> AllProductScaleSizes { get; }

		/// <summary>
		/// Tells whether the dish is being edited as part of a combo.
		/// </summary>
		bool IsPartOfCombo { get; }

		/// <summary>
		/// Количество общих модификаторов > 0.
		/// </summary>
		bool CommonGroupsCountGreaterThenZero { get; }

		/// <summary>
		/// The price category of the order.
		/// </summary>
		IClientPriceCategory PriceCategory { get; }

		/// <summary>
		/// Время расчета цен для заказа.
		/// </summary>
		DateTime? OrderPricingTime { get; }

		/// <summary>
		/// Признак возможности деления на отдельные элементы.
		/// </summary>
		bool CanSplit { get; }

		/// <summary>
		/// Признак действий только для чтения без отправки изменений.
		/// </summary>
		bool IsReadOnly { get; }

		/// <summary>
		/// Rebuilds from the order item; resetPredefinedPrice decides whether a preset price is
		/// dropped.
		/// </summary>
		void Update(ICompoundOrderItem orderItem, bool resetPredefinedPrice);
		/// <summary>
		/// Same as the other overload, but with the given sizes.
		/// </summary>
		void Update(ICompoundOrderItem orderItem, IEnumerable<IProductSize> sizes, bool resetPredefinedPrice);

		IProductSizeModel SelectedSize { get; }

		/// <summary>
		/// Second half of a dish split into two components; its emptiness is not settled by this
		/// contract.
		/// </summary>
		ICompoundItemComponentEditModel SecondaryComponent { get; }

		/// <summary>
		/// product scale amount and total price
		/// </summary>
		string AmountWithPriceString { get; }
	}
}
