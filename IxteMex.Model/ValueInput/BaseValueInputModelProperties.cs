/*
 * Exposes the StringValue and EditedSymbol dependency properties registered on BaseValueInputModel
 * through an interface, so callers can reach them without that class.
 */
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Model.ValueInput
{
    internal sealed class BaseValueInputModelProperties : IBaseValueInputModelProperties
    {
        public DependencyProperty StringValue => BaseValueInputModel.StringValueProperty;

        public DependencyProperty EditedSymbol => BaseValueInputModel.EditedSymbolProperty;
    }
}
