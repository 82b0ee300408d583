/*
 * Exposes OrderItemModel's Deleted dependency property through IOrderItemModelProperties, for code
 * that resolves the interface.
 */
using System.Windows;

using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    internal sealed class OrderItemModelProperties : IOrderItemModelProperties
    {
        public DependencyProperty Deleted { get { return OrderItemModel.DeletedProperty; } }
    }
}
