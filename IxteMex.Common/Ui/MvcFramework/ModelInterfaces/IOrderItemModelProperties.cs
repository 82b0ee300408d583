/*
 * Supplies a WPF DependencyProperty named for the Deleted flag of order items.
 */
using System.Windows;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemModelProperties
    {
        DependencyProperty Deleted { get; }
    }
}
