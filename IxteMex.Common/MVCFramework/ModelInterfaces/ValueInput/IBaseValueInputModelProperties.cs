/*
 * Supplies the WPF DependencyProperty objects for StringValue and EditedSymbol bindings.
 */
using System.Windows;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput
{
	public interface IBaseValueInputModelProperties
	{
		DependencyProperty StringValue { get; }

		DependencyProperty EditedSymbol { get; }
	}
}
