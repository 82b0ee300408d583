using System.Windows;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Model.Products.Menus
{
    /// <summary>
    /// Display switches shared by the product menus. Stop-list info is shown unless a menu's
    /// creator turns it off (document, barcode and return editors); prices are shown on request.
    /// Subclasses react to each switch through its Changed method.
    /// </summary>
    internal abstract class BaseMenuModel : DisposableModelBase<BaseMenuModel>, IBaseMenuModel
    {
        public static readonly DependencyProperty ShowStopListInfoProperty =
            DependencyPropertyHelper<BaseMenuModel>.Register(o => o.ShowStopListInfo, true,
                (BaseMenuModel self, DpChangedEventArgs<bool> e) => self.ShowStopListInfoChanged(e));

        public static readonly DependencyProperty ShowPricesProperty =
            DependencyPropertyHelper<BaseMenuModel>.Register(o => o.ShowPrices, false,
                (BaseMenuModel self, DpChangedEventArgs<bool> e) => self.ShowPricesChanged(e));

        public static readonly DependencyProperty AutoHidePricesProperty =
            DependencyPropertyHelper<BaseMenuModel>.Register(o => o.AutoHidePrices, false,
                (BaseMenuModel self, DpChangedEventArgs<bool> e) => self.AutoHidePricesChanged(e));

        public bool ShowStopListInfo
        {
            get { return (bool)GetValue(ShowStopListInfoProperty); }
            set { SetValue(ShowStopListInfoProperty, value); }
        }

        public bool ShowPrices
        {
            get { return (bool)GetValue(ShowPricesProperty); }
            set { SetValue(ShowPricesProperty, value); }
        }

        public bool AutoHidePrices
        {
            get { return (bool)GetValue(AutoHidePricesProperty); }
            set { SetValue(AutoHidePricesProperty, value); }
        }

        protected virtual void ShowStopListInfoChanged(DpChangedEventArgs<bool> a)
        {
        }

        protected virtual void ShowPricesChanged(DpChangedEventArgs<bool> a)
        {
        }

        protected virtual void AutoHidePricesChanged(DpChangedEventArgs<bool> a)
        {
        }
    }
}
