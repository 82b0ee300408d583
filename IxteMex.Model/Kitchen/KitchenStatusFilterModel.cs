/*
 * Filter entry for a kitchen product status. The status and the always-in-recall flag are fixed at
 * construction. Product count, filter mode, visibility and display name are bindable dependency
 * properties assigned afterwards. Its action-log and debugger text show the name and the mode.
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
    internal sealed class KitchenStatusFilterModel : DisposableModelBase<KitchenStatusFilterModel>, IActionLogDisplayable, IKitchenStatusFilterModel
	{
        public KitchenProductStatusFilter Status { get; }
	    
        public bool AlwaysInRecall { get; }
	    
        public static readonly DependencyProperty ProductsCountProperty = Register(o => o.ProductsCount);
        public int ProductsCount
        {
            get { return (int)GetValue(ProductsCountProperty); }
            set { SetValue(ProductsCountProperty, value); }
        }

	    /// <summary>
	    /// Unlike the other registrations here, this one passes an explicit default, the zero value
	    /// of KitchenStatusFilterMode.
	    /// </summary>
	    public static readonly DependencyProperty StatusModeProperty = Register(o => o.StatusMode, default(KitchenStatusFilterMode));
        public KitchenStatusFilterMode StatusMode
        {
            get { return (KitchenStatusFilterMode)GetValue(StatusModeProperty); }
            set { SetValue(StatusModeProperty, value); }
        }

	    public static readonly DependencyProperty IsVisibleProperty = Register(o => o.IsVisible);
        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

	    public static readonly DependencyProperty NameProperty = Register(o => o.Name);
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        /// <summary>
        /// Unlike the sibling filter models, the constructor does not assign Name. A caller must
        /// set it before it is shown or logged.
        /// </summary>
        public KitchenStatusFilterModel(KitchenProductStatusFilter status, bool alwaysInRecall)
        {
            Status = status;
            AlwaysInRecall = alwaysInRecall;
        }

        public string ToActionLogString() => $"{Name}, mode={StatusMode}";

    }
}
