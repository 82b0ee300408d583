/*
 * Hands out OrderModel's SelectedItem dependency property through IOrderModelProperties, always
 * the same static identifier.
 */
using System.Windows;

using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    internal sealed class OrderModelProperties : IOrderModelProperties
    {
        public DependencyProperty SelectedItem { get { return OrderModel.SelectedItemProperty; } }
    }
}
