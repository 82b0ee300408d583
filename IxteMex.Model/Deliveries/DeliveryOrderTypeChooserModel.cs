/*
 * Model for choosing which order types to show, with the types split into a courier group and a
 * self-service group. The constructor sorts the available types by service type and wraps each one
 * in an item model, marked selected if it appears among the preselected types. It then derives the
 * flags. A group's show-all flag is true when every item in that group is selected, and OK is
 * enabled when any item in either group is selected. Nothing in this class listens for changes on
 * individual items, so RecalculateButtons has to be called after items are toggled to keep the
 * flags in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using IxteMex.Common;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Model.Deliveries
{
    internal sealed class DeliveryOrderTypeChooserModel : DisposableModelBase<DeliveryOrderTypeChooserModel>, IDeliveryOrderTypeChooserModel
    {
        /// <summary>
        /// Both lists are filled once in the constructor. Items are never added or removed
        /// afterwards; only their Selected values change.
        /// </summary>
        private readonly List<IDeliveryOrderTypeItemChooserModel> courierDeliveryItemChooserModels;
        private readonly List<IDeliveryOrderTypeItemChooserModel> selfServiceDeliveryItemChooserModels;

        /// <summary>
        /// The key stays private so that only this class can set the value. Outside code reads and
        /// binds through the public DependencyProperty.
        /// </summary>
        private static readonly DependencyPropertyKey ShowAllCourierDeliveriesPropertyKey =
            DependencyPropertyHelper<DeliveryOrderTypeChooserModel>.RegisterReadOnly<bool>(o => o.ShowAllCourierDeliveries);

        public static readonly DependencyProperty ShowAllCourierDeliveriesProperty = ShowAllCourierDeliveriesPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey ShowAllSelfServiceDeliveriesPropertyKey =
            DependencyPropertyHelper<DeliveryOrderTypeChooserModel>.RegisterReadOnly<bool>(o => o.ShowAllSelfServiceDeliveries);

        public static readonly DependencyProperty ShowAllSelfServiceDeliveriesProperty = ShowAllSelfServiceDeliveriesPropertyKey.DependencyProperty;

        public bool ShowAllCourierDeliveries
        {
            get => (bool) GetValue(ShowAllCourierDeliveriesProperty);
            private set => SetValue(ShowAllCourierDeliveriesPropertyKey, value);
        }

        public bool ShowAllSelfServiceDeliveries
        {
            get => (bool) GetValue(ShowAllSelfServiceDeliveriesProperty);
            private set => SetValue(ShowAllSelfServiceDeliveriesPropertyKey, value);
        }

        /// <summary>
        /// Unlike the show-all flags this property has a public setter, but every
        /// RecalculateIsButtonOkEnabled call overwrites it.
        /// </summary>
        public static readonly DependencyProperty IsButtonOkEnabledProperty = DependencyPropertyHelper<DeliveryOrderTypeChooserModel>.Register<bool>(o => o.IsButtonOkEnabled);

        public bool IsButtonOkEnabled
        {
            get => (bool) GetValue(IsButtonOkEnabledProperty);
            set => SetValue(IsButtonOkEnabledProperty, value);
        }


        public DeliveryOrderTypeChooserModel([NotNull] IOrderType[] availableOrderTypes, [NotNull] IOrderType[] preSelectedOrderTypes)
        {
            if (availableOrderTypes == null)
            {
                throw new ArgumentNullException(nameof(availableOrderTypes));
            }

            if (preSelectedOrderTypes == null)
            {
                throw new ArgumentNullException(nameof(preSelectedOrderTypes));
            }

            // Types whose service type is DeliveryByCourier form the courier group, and all other
            // types go to the self-service group. Any non-courier service type therefore lands in
            // that second group.
            availableOrderTypes.Split(t => t.OrderServiceType == OrderServiceTypes.DeliveryByCourier,
                out var courierOrderTypes, out var selfServiceOrderTypes);

            // An item starts selected only if its type is among the preselected ones. Preselected
            // types that are not in availableOrderTypes produce no item. Cast turns the list into
            // one typed by the interface.
            courierDeliveryItemChooserModels =
                courierOrderTypes.Select(t => new DeliveryOrderTypeItemChooserModel(t, t.In(preSelectedOrderTypes)))
                    .Cast<IDeliveryOrderTypeItemChooserModel>().ToList();

            selfServiceDeliveryItemChooserModels =
                selfServiceOrderTypes.Select(t => new DeliveryOrderTypeItemChooserModel(t, t.In(preSelectedOrderTypes)))
                    .Cast<IDeliveryOrderTypeItemChooserModel>().ToList();

            // Sets the flags from the initial selection. For example, an empty preselection leaves
            // OK disabled and both show-all flags false, unless a group is empty.
            RecalculateButtons();
        }

        public IReadOnlyCollection<IDeliveryOrderTypeItemChooserModel> CourierDeliveryItemChooserModels => courierDeliveryItemChooserModels;

        public IReadOnlyCollection<IDeliveryOrderTypeItemChooserModel> SelfServiceDeliveryItemChooserModels => selfServiceDeliveryItemChooserModels;

        public void ResetAll()
        {
            // Selects every item in both groups and then recomputes. Afterwards both show-all
            // flags are true, and OK is enabled unless both groups are empty.
            courierDeliveryItemChooserModels.Concat(selfServiceDeliveryItemChooserModels).ForEach(m => m.Selected = true);

            RecalculateButtons();
        }

        public void RecalculateButtons()
        {
            RecalculateShowAllCouriersDeliveries();
            RecalculateShowAllSelfServiceDeliveries();
            RecalculateIsButtonOkEnabled();
        }

        private void RecalculateShowAllCouriersDeliveries()
        {
            // All returns true for an empty list, so an empty courier group reports
            // ShowAllCourierDeliveries as true.
            bool newCourierValue = courierDeliveryItemChooserModels.All(c => c.Selected);
            if (ShowAllCourierDeliveries != newCourierValue)
            {
                ShowAllCourierDeliveries = newCourierValue;
            }
        }

        private void RecalculateShowAllSelfServiceDeliveries()
        {
            bool newSelfServiceValue = selfServiceDeliveryItemChooserModels.All(c => c.Selected);
            if (ShowAllSelfServiceDeliveries != newSelfServiceValue)
            {
                ShowAllSelfServiceDeliveries = newSelfServiceValue;
            }
        }

        private void RecalculateIsButtonOkEnabled()
        {
            // Returns false when nothing is selected or when both groups are empty.
            IsButtonOkEnabled = courierDeliveryItemChooserModels.Concat(selfServiceDeliveryItemChooserModels).Any(m => m.Selected);
        }

        public void ChangeShowAllCourierDeliveries()
        {
            // Flips the group flag and copies it to every item in the group. For example, with 2
            // of 3 items selected the flag is false; flipping it makes it true and selects all 3.
            // OK is not recalculated here, so the caller must call RecalculateButtons afterwards.
            ShowAllCourierDeliveries = !ShowAllCourierDeliveries;
            courierDeliveryItemChooserModels.ForEach(i => i.Selected = ShowAllCourierDeliveries);
        }

        public void ChangeShowAllSelfServiceDeliveries()
        {
            ShowAllSelfServiceDeliveries = !ShowAllSelfServiceDeliveries;
            selfServiceDeliveryItemChooserModels.ForEach(i => i.Selected = ShowAllSelfServiceDeliveries);
        }
    }
}
