/*
 * A WPF model that holds a waiter set once at construction, exposed as a read-only dependency
 * property, next to a settable delete-mode flag.
 */
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    internal sealed class AllWaiterOrdersModel : DisposableModelBase<AllWaiterOrdersModel>, IAllWaiterOrdersModel
    {
        /// <summary>
        /// The key stays private, so only this class can write Waiter; other code gets just the
        /// public read-only property.
        /// </summary>
        static readonly DependencyPropertyKey WaiterPropertyKey = RegisterReadOnly<IWaiterModel>(o => o.Waiter);

        public static readonly DependencyProperty WaiterProperty = WaiterPropertyKey.DependencyProperty;

        public static readonly DependencyProperty IsDeleteModeProperty = Register<bool>(o => o.IsDeleteMode);

        public IWaiterModel Waiter
        {
            get { return (IWaiterModel)GetValue(WaiterProperty); }
            // A read-only dependency property can only be written through its key, not through
            // WaiterProperty.
            private set { SetValue(WaiterPropertyKey, value); }
        }

        public bool IsDeleteMode
        {
            get { return (bool)GetValue(IsDeleteModeProperty); }
            set { SetValue(IsDeleteModeProperty, value); }
        }

        public AllWaiterOrdersModel(IWaiterModel waiter)
        {
            Waiter = waiter;
        }
    }
}
