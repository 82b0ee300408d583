/*
 * Filter entry for a kitchen service type that exposes the type, its localized display name and a
 * checked flag as bindable dependency properties. It formats itself for the action log and the
 * debugger display.
 */
using System.Diagnostics;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;


namespace IxteMex.Model.Kitchen
{
    [DebuggerDisplay("{ToActionLogString()}")]
    internal sealed class KitchenServiceTypeFilterModel : DisposableModelBase<KitchenServiceTypeFilterModel>, IActionLogDisplayable, IKitchenServiceTypeFilterModel
	{
        public static readonly DependencyProperty ServiceTypeProperty = Register(o => o.ServiceType);
        public KitchenServiceTypeFilter ServiceType
        {
            get { return (KitchenServiceTypeFilter)GetValue(ServiceTypeProperty); }
            set { SetValue(ServiceTypeProperty, value); }
        }

	    public static readonly DependencyProperty IsCheckedProperty = Register(o => o.IsChecked);
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

	    public static readonly DependencyProperty NameProperty = Register(o => o.Name);
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        /// <summary>
        /// Name is looked up once from the filter through GetLocalizedKitchenFilterName. A later
        /// change to ServiceType leaves Name as it was.
        /// </summary>
        public KitchenServiceTypeFilterModel(KitchenServiceTypeFilter serviceTypeFilter)
        {
            ServiceType = serviceTypeFilter;
            Name = serviceTypeFilter.GetLocalizedKitchenFilterName();
        }

        /// <summary>
        /// Logs the display name rather than the enum value, e.g. "&lt;name&gt;, checked=False".
        /// </summary>
        public string ToActionLogString() => $"{Name}, checked={IsChecked}";

    }
}
