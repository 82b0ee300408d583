/*
 * Exposes three stop-list settings as bindable boolean properties, each read once in the
 * constructor from the cash server config or the front group settings. The setters only store the
 * new value in the dependency property; this class writes nothing back to those sources, so
 * persisting an edit happens outside it.
 */
using System.Windows;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    /// <summary>
    /// Shift clearing flags are read from the cash server config; the hide flag is read from the
    /// front group settings singleton.
    /// </summary>
    internal class StopListSettingsModel : DisposableModelBase<StopListSettingsModel>, IStopListSettingsModel
    {
        /// <summary>
        /// Each flag is a dependency property so the settings view can bind to it and observe
        /// changes.
        /// </summary>
        public static readonly DependencyProperty IsClearStopListOnClosingShiftsProperty = Register<bool>(o => o.IsClearStopListOnClosingShifts);
        public static readonly DependencyProperty IsClearStopListOnOpeningShiftsProperty = Register<bool>(o => o.IsClearStopListOnOpeningShifts);
        public static readonly DependencyProperty IsHideOutOfStockItemsFromPosProperty = Register<bool>(o => o.IsHideOutOfStockItemsFromPos);

        /// <summary>
        /// The values are a snapshot taken when the model is built; the class does not refresh them
        /// if the sources change later.
        /// </summary>
        public StopListSettingsModel()
        {
            IsClearStopListOnClosingShifts = Services.Config.CashServerConfig.ClearStopListOnClosingCashRegisterShifts;
            IsClearStopListOnOpeningShifts = Services.Config.CashServerConfig.ClearStopListOnOpeningCashRegisterShifts;
            // The hide flag comes from the single front group settings entity, not from the cash
            // server config.
            IsHideOutOfStockItemsFromPos = Services.FrontEntities.GetSingleton<Brarovo.CashServer.Services.Data.IFrontGroupSettings>().HideOutOfStockItemsFromPos;
        }

        public bool IsClearStopListOnClosingShifts
        {
            get { return (bool)GetValue(IsClearStopListOnClosingShiftsProperty); }
            set { SetValue(IsClearStopListOnClosingShiftsProperty, value); }
        }

        public bool IsClearStopListOnOpeningShifts
        {
            get { return (bool)GetValue(IsClearStopListOnOpeningShiftsProperty); }
            set { SetValue(IsClearStopListOnOpeningShiftsProperty, value); }
        }

        public bool IsHideOutOfStockItemsFromPos
        {
            get => (bool) GetValue(IsHideOutOfStockItemsFromPosProperty);
            set => SetValue(IsHideOutOfStockItemsFromPosProperty, value);
        }
    }
}
