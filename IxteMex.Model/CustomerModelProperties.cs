/*
 * Gives code that knows only ICustomerModelProperties the card number and dirty-state dependency
 * property identifiers, read from CustomerModel's static fields.
 */
using System.Windows;

using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    internal sealed class CustomerModelProperties : ICustomerModelProperties
    {
        public DependencyProperty CardNumber { get { return CustomerModel.CardNumberProperty; } }

        public DependencyProperty IsDirty { get { return CustomerModel.IsDirtyProperty; } }
    }
}
