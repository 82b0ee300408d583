/*
 * Toggle variant of the button item that adds a bindable IsChecked state to the base item.
 * ButtonsModel.AddToggleItem creates these items and sets IsChecked from its initialState
 * argument.
 */
using System.Linq.Expressions;
using System.Windows;
using IxteMex.Common.MVCFramework.ModelInterfaces.Buttons;
using Brarovo.Framework.Common;

namespace IxteMex.Model.Buttons
{
    internal sealed class ToggleButtonItemModel<TObj> : ButtonItemBaseModel<TObj>, IToggleButtonItemModel<TObj>
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyPropertyHelper<ToggleButtonItemModel<TObj>>.Register(o => o.IsChecked);
        public bool IsChecked
        {
            get {return (bool)GetValue(IsCheckedProperty);}
            set {SetValue(IsCheckedProperty, value);}
        }
    }
}
