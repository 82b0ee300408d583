#nullable disable warnings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Localization.Resources;

namespace IxteMex.Model
{
	/// <summary>
	/// Модель редактора количества блюда.
	/// </summary>
	internal sealed class AmountEditModel : 
		DisposableModelBase<AmountEditModel>, 
		IAmountEditModel
	{
		private readonly bool inUpdate;

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="AmountEditModel"/> для <paramref name="product"/>.
		/// </summary>
		/// <param name="product">Продукт заказа, количество которого будет редактировать пользователь.</param>
		public AmountEditModel(IOrderItemProductModel product)
			: this(OrderScreenLocalResources.QuantityViewTitle, product.LocalizedName,
				   product.Dish.IsValidForBarcode, product.Dish.UseBalanceForSell, product.Dish.MeasuringUnit,
				   0.001m, 999.999m, product.Amount,
				   product.Dish.FractionAmountForbidden(CurrentUser),
				   false, true, product.Containers, product.CurrentContainer)
		{
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="AmountEditModel"/> для <paramref name="compound"/>.
		/// </summary>
		/// <param name="compound">Составной элемент заказа, количество которого будет редактировать пользователь.</param>
		public AmountEditModel(IOrderItemCompoundModel compound)
			: this(OrderScreenLocalResources.QuantityViewTitle, compound.LocalizedName,
				   compound.CompoundOrderItem.PrimaryComponent.Dish.IsValidForBarcode,
				   compound.CompoundOrderItem.PrimaryComponent.Dish.UseBalanceForSell,
				   compound.CompoundOrderItem.PrimaryComponent.Dish.MeasuringUnit,
				   0.001m, 999.999m, compound.Amount,
				   compound.CompoundOrderItem.PrimaryComponent.Dish.FractionAmountForbidden(CurrentUser),
				   false, true, compound.CompoundOrderItem.PrimaryComponent.Dish.Containers, null)
		{
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="AmountEditModel"/> для <paramref name="combo"/>.
		/// </summary>
		/// <param name="combo">Комбо, количество которого будет редактировать пользователь.</param>
		public AmountEditModel(IOrderItemComboModel combo)
			: this(OrderScreenLocalResources.QuantityViewTitle, combo.LocalizedName, false, false, null,
				   0.001m, 999.999m, combo.Amount, true, false, true, null, null)
		{
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="AmountEditModel"/>.
		/// </summary>
		/// <param name="title">Заголовок диалога</param>
		/// <param name="name">Наименование продукта.</param>
		/// <param name="isValidForBarcode">Используется ли изменение количества, для печати ШК на весовую продукцию.</param>
		/// <param name="useBalanceForSell">Является ли продукт весовым. Если <see langword="false"/>,
		/// то продукт считается штучным.</param>
		/// <param name="measuringUnit">Единица измерения, в которой отмеряется продукт, или null, если неизвестна.</param>
		/// <param name="containers">Тары для блюда.</param>
		/// <param name="minAmount">Минимальное возможное количество в единицах измерения продукта.</param>
		/// <param name="maxAmount">Максимальное возможное количество в единицах измерения продукта.</param>
		/// <param name="initialAmount">Начальное количество, устанавливаемое в редакторе.</param>
		/// <param name="integralValuesOnly">Разрешены только целые значения?</param>
		/// <param name="hint">Подсказка</param>
		public AmountEditModel(string title, string name, bool isValidForBarcode, bool useBalanceForSell,
							   IMeasuringUnit measuringUnit, IReadOnlyCollection<IContainer> containers,
							   decimal minAmount, decimal maxAmount,
							   decimal initialAmount, bool integralValuesOnly, [CanBeNull] string hint = null)
			: this(title, name, isValidForBarcode, useBalanceForSell, measuringUnit, minAmount, maxAmount,
				   initialAmount, integralValuesOnly, false, true, containers, null, hint)
		{
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="AmountEditModel"/> для <see cref="IContainer"/>.
		/// </summary>
		public AmountEditModel(string name, bool isValidForBarcode, bool useBalanceForSell,
			IMeasuringUnit measuringUnit, IReadOnlyCollection<IContainer> containers, decimal amount,
			bool canDisablePrintBarcodeLabel)
			: this(OrderScreenLocalResources.QuantityViewTitle, name, isValidForBarcode, useBalanceForSell,
				   measuringUnit, 0.001m, 999.999m, amount, false, true, canDisablePrintBarcodeLabel,
				   containers, null)
		{
		}

		/// <summary>
		/// Every public constructor funnels here; minAmount must not exceed maxAmount, and name
		/// must be non-null, or construction throws.
		/// </summary>
		private AmountEditModel(string title, string name, bool isValidForBarcode, bool useBalanceForSell,
								IMeasuringUnit measuringUnit, decimal minAmount, decimal maxAmount,
								decimal initialAmount, bool integralValuesOnly, bool canPrintBarcodeLabel,
								bool canDisablePrintBarcodeLabel, IReadOnlyCollection<IContainer> containers,
								IContainer currentContainer, [CanBeNull] string hint = null)
		{
			if (name == null)
			{
				throw new ArgumentNullException(nameof(name));
			}

			if (minAmount > maxAmount)
			{
				throw new ArgumentOutOfRangeException(nameof(minAmount), minAmount,
				                                      $"{nameof(minAmount)} must be less or equal to {nameof(maxAmount)}");
			}

			// Keeps CurrentContainer_Changed from adjusting the amount while the initial container
			// is assigned, so initialAmount stays as given.
			inUpdate = true;

			Title = title;
			Name = name;
			Hint = hint;
			IsValidForBarcode = isValidForBarcode;
			UseBalanceForSell = useBalanceForSell;
			MeasuringUnit = measuringUnit;
			var inputMode = integralValuesOnly ? NumberValueInputModelMode.Count : NumberValueInputModelMode.Weight;
			var inputModeIsFractional = inputMode == NumberValueInputModelMode.Weight;
			// The weight-change permission is requested only for fractional input on a weighed
			// product; piece items and integer-only items need none.
			InputValue = AddDisposable(ModelFactory.GetNumberValueInput(inputMode, maxAmount, minAmount, initialAmount,
				permission: inputModeIsFractional && useBalanceForSell ? Permission.CAN_CHANGE_WEIGHT : null));
			MaximumAmount = maxAmount;
			MinimumAmount = minAmount;
			CanPrintBarcodeLabel = canPrintBarcodeLabel;
			CanDisablePrintBarcodeLabel = canDisablePrintBarcodeLabel;
			// Only the private constructor's callers decide this; when printing is possible but
			// cannot be turned off, a barcode-eligible product always prints, otherwise the config
			// setting decides.
			if (canPrintBarcodeLabel)
            {
				PrintBarcodeLabelRequired = isValidForBarcode && (!canDisablePrintBarcodeLabel || Services.Config.PrintBarcodeLabelOnWeighting);
			}
			// Containers apply only to weighed products edited fractionally; every other case gets
			// an empty list and no default container.
			if (!integralValuesOnly && useBalanceForSell)
			{
				Containers = containers.ToArray().AsReadOnly();
				// SingleOrDefault throws if more than one container is marked default, and yields
				// null when none is.
				DefaultContainer = Containers.SingleOrDefault(c => c.IsDefault);
				CurrentContainer = currentContainer;
            }
            else
            {
				Containers = Array.Empty<IContainer>();
            }
			// From here on, container changes recalculate the entered amount.
			inUpdate = false;

		}

		/// <summary>
		/// Registered with a change callback so switching containers re-runs the tare adjustment.
		/// </summary>
		public static readonly DependencyProperty CurrentContainerProperty =
			Register<IContainer>(o => o.CurrentContainer, CurrentContainerChanged_UpdateCache);

		/// <summary>
		/// Является ли продуктом, для которого можно печатать ШК на вес.
		/// </summary>
		public bool IsValidForBarcode { get; }

		/// <summary>
		/// Является ли продукт весовым.
		/// </summary>
		public bool UseBalanceForSell { get; }

		/// <summary>
		/// Единица измерения, в которой отмеряется продукт, или null, если неизвестна.
		/// </summary>
		public IMeasuringUnit MeasuringUnit { get; }

		/// <summary>
		/// Заголовок диалога
		/// </summary>
		public string Title { get; }

		/// <summary>
		/// Наименование продукта.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Подсказка
		/// </summary>
		[CanBeNull]
		public string Hint { get; }

		/// <summary>
		/// Редактор количества.
		/// </summary>
		public INumberValueInputModel InputValue { get; }

		/// <summary>
		/// Минимально допустимое количество
		/// </summary>
		public decimal MinimumAmount { get; }

		/// <summary>
		/// Максимально допустимое количество
		/// </summary>
		public decimal MaximumAmount { get; }

		/// <summary>
		/// Тара для продукта, который отпускается на вес.
		/// </summary>
		public IContainer CurrentContainer
		{
			get => (IContainer)GetValue(CurrentContainerProperty);
			set => this.SetValue(CurrentContainerProperty, value);
		}

		/// <summary>
		/// Можно печатать ШК.
		/// </summary>
		public bool CanPrintBarcodeLabel { get; }

		/// <summary>
		/// Можно отключить печать ШК.
		/// </summary>
		public bool CanDisablePrintBarcodeLabel { get; }

		/// <summary>
		/// Печатать ШК?
		/// </summary>
		public bool PrintBarcodeLabelRequired
		{
			get => (bool)GetValue(PrintBarcodeLabelRequiredProperty);
			set => base.SetValue(PrintBarcodeLabelRequiredProperty, value);
		}

		/// <summary>
		/// Тары для блюда.
		/// </summary>
		public IReadOnlyCollection<IContainer> Containers { get; }

		/// <summary>
		/// Тара по умолчанию.
		/// </summary>
		public IContainer DefaultContainer { get; }

		/// <summary>
		/// Принять изменение количества.
		/// </summary>
		public bool Result { get; set; }

		/// <summary>
		/// Событие, отслеживающее изменения активной тары.
		/// </summary>
		/// <param name="args">Аргументы событий, содержащие предыдущее и текущее состояние выбранной тары.</param>
		private void CurrentContainer_Changed(DpChangedEventArgs<IContainer> args)
		{
			if (inUpdate)
			{
				return;
			}

			var currentContainer = args.OldValue;
			var newContainer = args.NewValue;

			var currentContainerWeight = currentContainer?.Weight ?? 0;
			var newContainerWeight = newContainer?.Weight ?? 0;

			// Moves the tare from the old container to the new one, keeping the net reading.
			// Example: 1.250 entered, container 0.200 replaced by 0.350 gives 1.250 + 0.200 -
			// 0.350 = 1.100. A null container counts as zero weight.
			InputValue.SetValue(InputValue.DecimalValue + currentContainerWeight - newContainerWeight);
		}


		/// <summary>
		/// Событие, вызываемое при изменении DP <see cref="AmountEditModel.CurrentContainerProperty"/>.
		/// В обработчике обязательно вызывается обработчик <see cref="AmountEditModel.CurrentContainer_Changed"/>.
		/// </summary>
		/// <param name="self">Модель, содержащая Dependency-свойство <see cref="AmountEditModel.CurrentContainerProperty"/>.</param>
		/// <param name="e">Аргументы события, содержащие значения свойства до и после изменения.</param>
		private static void CurrentContainerChanged_UpdateCache(AmountEditModel self,
			DpChangedEventArgs<IContainer> e)
		{
			self.CurrentContainer_Changed(e);
		}

		/// <summary>
		/// DependencyProperty для свойства <see cref="PrintBarcodeLabelRequired"/>.
		/// </summary>
		public static readonly DependencyProperty PrintBarcodeLabelRequiredProperty =
			Register<bool>(o => o.PrintBarcodeLabelRequired);
	}
}
