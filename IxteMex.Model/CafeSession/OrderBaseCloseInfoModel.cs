/*
 * Common base for per-order entries shown when closing a session: a bindable IsToClose choice and
 * an IsEditable flag that only subclasses can set.
 */
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;

namespace IxteMex.Model.CafeSession
{
    internal abstract class OrderBaseCloseInfoModel : ModelBase<OrderBaseCloseInfoModel>, IOrderBaseCloseInfoModel
    {
        public static readonly DependencyProperty IsToCloseProperty =
            Register<bool>(o => o.IsToClose);

        public bool IsEditable { get; protected set; }

        public bool IsToClose
        {
            get { return (bool)GetValue(IsToCloseProperty); }
            set { SetValue(IsToCloseProperty, value); }
        }
    }
}
