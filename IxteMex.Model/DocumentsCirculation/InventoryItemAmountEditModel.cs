using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Model.DocumentsCirculation
{
    /// <summary>
    /// The amount of an inventory item: the entered value is a container's gross weight, a count of
    /// containers or plain measuring units, as the mode says, and is converted into measuring units
    /// through the current container. Only container weighing can take its value from the scales.
    /// </summary>
    internal sealed class InventoryItemAmountEditModel : DisposableModelBase<InventoryItemAmountEditModel>, IInventoryItemAmountEditModel
    {
        public static readonly DependencyProperty ModeProperty = Register<InventoryMode>(o => o.Mode);
        public static readonly DependencyProperty CurrentContainerProperty = Register<IContainer>(o => o.CurrentContainer);
        public static readonly DependencyProperty HasWeightFromScalesProperty = Register<bool>(o => o.HasWeightFromScales);

        /// <param name="measurementInfo">The item's stored measurement; null for a new item, which
        /// starts in measuring units of the product's own container.</param>
        public InventoryItemAmountEditModel(IProduct product, ContainerMeasurementInfo measurementInfo)
        {
            Product = product ?? throw new ArgumentNullException(nameof(product));
            Containers = product.Containers;
            DefaultContainer = Containers.SingleOrDefault(c => c.IsDefault);
            CurrentContainer = measurementInfo?.Container ?? product.MeasuringUnitContainer;
            Mode = measurementInfo?.Mode ?? InventoryMode.UnitsCalculating;
            InputValue = AddDisposable(ModelFactory.GetNumberValueInput(NumberValueInputModelMode.Weight, 999999.999m, 0m, measurementInfo?.Amount ?? 0m, allowZeroValue: true));
        }

        public INumberValueInputModel InputValue { get; }

        public IProduct Product { get; }

        public IContainer DefaultContainer { get; }

        public IReadOnlyCollection<IContainer> Containers { get; }

        public bool HasWeightFromScales
        {
            get { return (bool)GetValue(HasWeightFromScalesProperty); }
            private set { SetValue(HasWeightFromScalesProperty, value); }
        }

        public InventoryMode Mode
        {
            get { return (InventoryMode)GetValue(ModeProperty); }
            private set { SetValue(ModeProperty, value); }
        }

        public IContainer CurrentContainer
        {
            get { return (IContainer)GetValue(CurrentContainerProperty); }
            private set { SetValue(CurrentContainerProperty, value); }
        }

        public bool IsScalesCompatibleMode => Mode == InventoryMode.ContainerWeighting;

        public decimal MeasuringUnitsAmount => CurrentContainer.CalculateMeasuringUnitsAmount(Mode, InputValue.DecimalValue);

        public void SetCurrentContainer(IContainer container)
        {
            CurrentContainer = container ?? throw new ArgumentNullException(nameof(container));
        }

        public void SetWeightFromScales(decimal weight)
        {
            InputValue.SetValue(weight);
            HasWeightFromScales = true;
        }

        public void ResetWeightFromScales()
        {
            HasWeightFromScales = false;
        }

        /// <summary>
        /// A weight read from the scales is kept only while the new mode still weighs.
        /// </summary>
        public void SwitchInventoryMode(InventoryMode mode)
        {
            Mode = mode;
            if (!IsScalesCompatibleMode)
                HasWeightFromScales = false;
        }
    }
}
