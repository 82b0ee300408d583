using System;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Model
{
	/// <summary>
	/// Определяет модель модификатора, который может быть применено к указанному объекту и
	/// в рамках определенной операции модификаторов.
	/// <para>Этот класс модели предназначен для обычного модификатора (без каких-либо особенностей).</para>
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{ToActionLogString()}")]
	internal sealed class AvailableSimpleModifierModel : 
		DisposableModelBase<AvailableSimpleModifierModel>, 
		IAvailableSimpleModifierModel
	{
		#region Dependency Tracking

		// Статический трекер зависимостей.
		private static readonly DependenciesTracker<AvailableSimpleModifierModel> Tracker;

		// Ключ readonly-dependency-свойства CanAddOneProperty.
		private static readonly DependencyPropertyKey CanAddOnePropertyKey;

		// Readonly-dependency-свойство CanAddOne.
		public static readonly DependencyProperty CanAddOneProperty;

		// Декларация обычного (не readonly) dependency-свойства.
		public static readonly DependencyProperty AmountProperty;

		// Ключ readonly-dependency-свойства ShowPriceProperty.
		private static readonly DependencyPropertyKey ShowPricePropertyKey;

		// Readonly-dependency-свойство ShowPrice.
		public static readonly DependencyProperty ShowPriceProperty;

		#endregion

		static AvailableSimpleModifierModel()
		{
			Tracker = new DependenciesTracker<AvailableSimpleModifierModel>();

			// Read-only properties are set only through their keys, so outside code cannot write
			// CanAddOne or ShowPrice.
			CanAddOnePropertyKey = RegisterReadOnly<bool>(
				o => o.CanAddOne);
			CanAddOneProperty = CanAddOnePropertyKey.DependencyProperty;

			AmountProperty = Register<int>(o => o.Amount, 0);

			ShowPricePropertyKey = RegisterReadOnly<bool>(
				o => o.ShowPrice);
			ShowPriceProperty = ShowPricePropertyKey.DependencyProperty;

			// Задание зависимости readonly-dependency-свойства CanAddOne от dependency-свойства Amount.
			Tracker.AddDependency(
				CanAddOnePropertyKey,
				am => (am.Amount + 1) <= Math.Min(am.ChoiceBinding.MaximumAmount, 99),
				AmountProperty);
		}

		public AvailableSimpleModifierModel(IOrderItemProductModel owner, IFixedSimpleChoiceBinding choiceBinding)
		{
			if (owner == null)
			{
				throw new ArgumentNullException(nameof(owner));
			}

			if (choiceBinding == null)
			{
				throw new ArgumentNullException(nameof(choiceBinding));
			}

			Owner = owner;
			ChoiceBinding = choiceBinding;
			Product = ModelFactory.AllProducts.GetProduct(choiceBinding.Product.Id);
			SalePrice = Services.PriceList.GetPrice(choiceBinding.Product, owner.ProductSize, null);
			// Subscribes to global price-visibility events; the handlers keep this instance
			// referenced by those events.
			Events.ShowDishPrices += OnShowDishPrices;
			Events.HideDishPricesAndStopListButton += OnHideDishPrices;
            Events.ShowHideDishPricesAndStopListButton += OnToggleDishPrices;
			// Tracking starts only after ChoiceBinding is set, because the CanAddOne formula reads
			// it.
			StartTracking(Tracker);
		}

		private void OnShowDishPrices(object sender, EventArgs e)
		{
			ShowDishPrice(true);
		}

		private void OnHideDishPrices(object sender, EventArgs e)
		{
			ShowDishPrice(false);
		}

		private void OnToggleDishPrices(object sender, EventArgs e)
		{
			// Toggling is derived from this instance's own state, so modifiers with zero price
			// remain hidden after a toggle.
			ShowDishPrice(!ShowPrice);
		}

		/// <summary>
		/// A modifier whose base product price is zero never switches its price on, though hiding
		/// always applies.
		/// </summary>
		private void ShowDishPrice(bool showDishPrice)
		{
			if (showDishPrice && Product.BaseProduct.SalePrice == 0) return;
			ShowPrice = showDishPrice;
		}

		/// <summary>
		/// Позиция заказа, к которой применяется модификатор.
		/// </summary>
		public IOrderItemProductModel Owner { get; }

		/// <summary>
		/// Выбор модификатора, который определяет параметры модификации.
		/// </summary>
		public IFixedSimpleChoiceBinding ChoiceBinding { get; }

		/// <summary>
		/// Цена строки модификаторов.
		/// </summary>
		public decimal SalePrice { get; }

		/// <summary>
		/// Продукт модификатора. Это также узел дерева продуктов.
		/// </summary>
		public IProductTreeNodeModel ProductTreeNode => Product;

		/// <summary>
		/// Продукт модификатора <see cref="ProductTreeNode"/>.
		/// </summary>
		public IProductModel Product { get; }

		/// <summary>
		/// Максимальное количество, в котором может быть применен <see cref="Product"/>
		/// в определенной <see cref="ChoiceBinding"/>.
		/// </summary>
		public int MaximumAmount => ChoiceBinding.MaximumAmount;

		/// <summary>
		/// Минимальное количество, в котором необходимо применить <see cref="Product"/> в рамках
		/// определенной <see cref="ChoiceBinding"/>.
		/// </summary>
		public int MinimumAmount => ChoiceBinding.MinimumAmount;

		/// <summary>
		/// Количество, в котором по умолчанию применяется модификатор.
		/// </summary>
		public int DefaultAmount => ChoiceBinding.DefaultAmount;

		/// <summary>
		/// Показывает, является ли модификатор обязательным, то есть его минимальное количество,
		/// заданное <see cref="ChoiceBinding"/>, больше нуля.
		/// </summary>
		public bool IsRequired => MinimumAmount > 0;

		public string ToActionLogString()
		{
			return $"Modifier “{Product.Name}”, amount={Amount}";
		}

		#region Dependency Properties

		/// <summary>
		/// Определяет, можно ли добавить еще один модификатор этого блюда (т.е.
		/// ограничение <see cref="ChoiceBinding"/> не превышено).
		/// </summary>
		public bool CanAddOne => (bool) GetValue(CanAddOneProperty);

		/// <summary>
		/// Текущее количество, в котором <see cref="Product"/> применен к <see cref="Owner"/>
		/// в заданой операции <see cref="ChoiceBinding"/>.
		/// </summary>
		public int Amount
		{
			get => (int) GetValue(AmountProperty);
			set => SetValue(AmountProperty, value);
		}

		/// <summary>
		/// Определяет, должно ли выводиться цена на блюде или нет.
		/// </summary>
		public bool ShowPrice
		{
			get => (bool) GetValue(ShowPriceProperty);
			private set => SetValue(ShowPricePropertyKey, value);
		}

		#endregion
	}
}
