/*
 * Maps IOrderItemWithChildrenModelBaseProperties to the PriceWithChildren dependency property that
 * OrderItemWithChildrenModelBase declares, the same static identifier on every read.
 */
using System.Windows;

using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    internal sealed class OrderItemWithChildrenModelBaseProperties : IOrderItemWithChildrenModelBaseProperties
    {
        public DependencyProperty PriceWithChildren { get { return OrderItemWithChildrenModelBase.PriceWithChildrenProperty; } }
    }
}
