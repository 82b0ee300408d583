/*
 * Selectable sort-mode option for kitchen products that holds the mode, its display name and a
 * checked flag as dependency properties a view can bind to.
 */
using System.Windows;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;


namespace IxteMex.Model.Kitchen
{
    internal sealed class KitchenProductSortModeModel : ModelBase<KitchenProductSortModeModel>, IKitchenProductSortModeModel
	{
        public static readonly DependencyProperty SortModeProperty = Register(o => o.SortMode);
        public KitchenProductSortMode SortMode
        {
            get { return (KitchenProductSortMode)GetValue(SortModeProperty); }
            set { SetValue(SortModeProperty, value); }
        }

	    public static readonly DependencyProperty NameProperty = Register(o => o.Name);
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

	    public static readonly DependencyProperty IsCheckedProperty = Register(o => o.IsChecked);
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// Name is derived once from the given mode through GetLocalizedKitchenProductSortMode.
        /// Setting SortMode later leaves Name unchanged, because nothing recomputes it.
        /// </summary>
        public KitchenProductSortModeModel(KitchenProductSortMode sortMode)
        {
            SortMode = sortMode;
            Name = sortMode.GetLocalizedKitchenProductSortMode();
        }
    }
}
