/*
 * Sets up a wrapped order item. It stores the item, builds its additional-info text and reads the
 * waiter-name display flag from the kitchen settings. It re-reads that flag each time the settings
 * raise a change, then starts the shared dependency tracker. The subscription is passed to
 * AddDisposable, so it is tied to the model's disposal.
 */
namespace IxteMex.Model.Kitchen
{
    #region using

    using System;
    using System.Diagnostics;
    using System.Windows;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data.Kitchen;
    using Brarovo.Framework.Common.ObjectPaths;
    using IxteMex.Common.Ui.DependencyTracking;
    using IxteMex.Common.Ui.MvcFramework;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
    using Brarovo.Framework.Common;

    #endregion

    [DebuggerDisplay("{ToActionLogString()}")]
    internal sealed partial class KitchenOrderItemIndependentWithAdditionalInfoModel :
        DisposableModelBase<KitchenOrderItemIndependentWithAdditionalInfoModel>,
        IKitchenOrderItemIndependentWithAdditionalInfoModel
    {
        public KitchenOrderItemIndependentWithAdditionalInfoModel(IKitchenOrderItemModel item)
        {
            OrderItem = item;
            // OrderItem must be assigned first, because UpdateAdditionalInfo switches on its
            // runtime type.
            UpdateAdditionalInfo();
            UpdateWaiterNameSettings();
            AddDisposable(SubscribeToFilterChanges().Subscribe(_ => UpdateWaiterNameSettings()));
            StartTracking(Tracker);
        }

        /// <summary>
        /// The flag is true only when the order data filter includes the WaiterName bit.
        /// </summary>
        private void UpdateWaiterNameSettings() =>
            ShowWaiterNameInOrder = Services.Config.KitchenSettings.OrderDataFilter
                .HasFlag(KitchenOrderDataFilter.WaiterName);

        private IObservable<KitchenSettingsChangesInfo> SubscribeToFilterChanges() =>
            Services.Config.KitchenSettings.SettingsChanged;

        public string ToActionLogString() => OrderItem.ToActionLogString();
    }
}
