/*
 * Exposes the WPF DependencyProperty behind an order item's Deleted value.
 */
using System.Windows;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemModelProperties
    {
        DependencyProperty Deleted { get; }
    }
}
