/*
 * Wraps one order type with a bindable Selected flag. The chooser sets the initial value through
 * the constructor and later reads and writes Selected, while Name and OrderType pass through to
 * the wrapped type.
 */
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using Brarovo.Framework.Common;

namespace IxteMex.Model.Deliveries
{
    internal sealed class DeliveryOrderTypeItemChooserModel : ModelBase<DeliveryOrderTypeItemChooserModel>, IDeliveryOrderTypeItemChooserModel
    {
        private readonly IOrderType orderType;

        public static readonly DependencyProperty SelectedProperty = DependencyPropertyHelper<DeliveryOrderTypeItemChooserModel>.Register<bool>(o => o.Selected);

        public DeliveryOrderTypeItemChooserModel([NotNull] IOrderType orderType, bool selected)
        {
            this.orderType = orderType;
            // Selected is stored in the dependency property, so changes to it notify bindings.
            Selected = selected;
        }

        public IOrderType OrderType => orderType;

        /// <summary>
        /// Read from the wrapped type on every access; the value is not cached.
        /// </summary>
        public string Name => orderType.Name;

        public bool Selected
        {
            get => (bool) GetValue(SelectedProperty);
            set => SetValue(SelectedProperty, value);
        }
    }
}
