#nullable disable warnings

using System;
using System.Windows;
using JetBrains.Annotations;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Model
{
	/// <summary>
	/// Представляет модель модификатора, который может быть применен к позиции заказа
	/// в рамках группы модификаторов.
	/// <para>Этот класс модели предназначен для конкретного модификатора-потомка.</para>
	/// </summary>
	internal sealed class AvailableChildModifierModel : 
		ModelBase<AvailableChildModifierModel>, 
		IAvailableChildModifierModel
	{
		/// <summary>
		/// Child of a group modifier; amount limits come straight from the binding, and only Amount
		/// is editable state.
		/// </summary>
		private readonly IFixedChildChoiceBinding choiceBinding;
		private readonly IProductModel product;

		public AvailableChildModifierModel(IFixedChildChoiceBinding choiceBinding, IProductSize productSize)
		{
			if (choiceBinding == null)
			{
				throw new ArgumentNullException(nameof(choiceBinding));
			}

			this.choiceBinding = choiceBinding;
			// Resolves the shared product model by id, so all children for the same product share
			// one model.
			product = ModelFactory.AllProducts.GetProduct(choiceBinding.Product.Id);
			// Price is fixed at construction for the owner's product size and is not refreshed if
			// prices change later.
			SalePrice = Services.PriceList.GetPrice(choiceBinding.Product, productSize, null);
		}

		/// <summary>
		/// Привязка модификатора-потомка, определяющая параметры модификации.
		/// </summary>
		public IFixedChildChoiceBinding ChoiceBinding => choiceBinding;

		/// <summary>
		/// Продукт модификатора <see cref="ChoiceBinding"/>.
		/// </summary>
		public IProductModel Product => product;

		/// <summary>
		/// Максимальное количество, в котором может быть применен <see cref="Product"/>
		/// в определенной <see cref="ChoiceBinding"/>.
		/// </summary>
		public int MaximumAmount => choiceBinding.MaximumAmount;

		/// <summary>
		/// Минимальное количество, в котором необходимо применить <see cref="Product"/> в рамках
		/// определенной <see cref="ChoiceBinding"/>.
		/// </summary>
		public int MinimumAmount => choiceBinding.MinimumAmount;

		/// <summary>
		/// Количество, в котором по умолчанию применяется модификатор.
		/// </summary>
		public int DefaultAmount => choiceBinding.DefaultAmount;

		/// <summary>
		/// Определяет, скрыт ли (неактивен) потомок <see cref="Product"/>
		/// в группе выбора <see cref="ChoiceBinding"/> , если количество блюда <see cref="DefaultAmount"/>.
		/// </summary>
		public bool HideIfDefaultAmount => choiceBinding.HideIfDefaultAmount;

		/// <summary>
		/// Цена продукта <see cref="Product"/>.
		/// </summary>
		public decimal SalePrice { get; }

		/// <summary>
		/// Текущее количество, в котором применен <see cref="Product"/>.
		/// </summary>
		public int Amount
		{
			get => (int) GetValue(AmountProperty);
			set => SetValue(AmountProperty, value);
		}

		/// <summary>
		/// DependencyProperty для свойства <see cref="Amount"/>.
		/// </summary>
		public static readonly DependencyProperty AmountProperty = Register<int>(o => o.Amount, 0);
	}
}
