/*
 * Exposes the WPF DependencyProperty for an order model's SelectedItem, for binding.
 */
using System.Windows;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderModelProperties
    {
        DependencyProperty SelectedItem { get; }
    }
}
