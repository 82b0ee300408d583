/*
 * Filter entry for one kitchen section that pairs a required section model with bindable checked
 * state and product count. It renders itself as a single line for the action log and the debugger
 * display.
 */
using System;
using System.Diagnostics;
using System.Windows;
using Brarovo.CashServer.Services;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;


namespace IxteMex.Model.Kitchen
{
    [DebuggerDisplay("{ToActionLogString()}")]
    internal sealed class KitchenSectionFilterModel : ModelBase<KitchenSectionFilterModel>, IActionLogDisplayable, IKitchenSectionFilterModel
	{
        public static readonly DependencyProperty ProductsCountProperty = Register(o => o.ProductsCount);
        public int ProductsCount
        {
            get { return (int)GetValue(ProductsCountProperty); }
            set { SetValue(ProductsCountProperty, value); }
        }

	    public static readonly DependencyProperty IsCheckedProperty = Register(o => o.IsChecked);
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        private readonly ISectionModel kitchen;
	    
        public ISectionModel Kitchen => kitchen;
	    
        /// <summary>
        /// The section is fixed here and must be non-null, because Kitchen and the log text expose
        /// it directly. Null throws ArgumentNullException.
        /// </summary>
        public KitchenSectionFilterModel(ISectionModel kitchenModel)
        {
            if (kitchenModel == null)
            {
                throw new ArgumentNullException(nameof(kitchenModel));
            }
            kitchen = kitchenModel;
        }

        /// <summary>
        /// The section part comes from the section model's own string form, so a line reads like
        /// "&lt;section&gt;, checked=True, products count=3".
        /// </summary>
        public string ToActionLogString() => $"{Kitchen}, checked={IsChecked}, products count={ProductsCount}";

    }
}
