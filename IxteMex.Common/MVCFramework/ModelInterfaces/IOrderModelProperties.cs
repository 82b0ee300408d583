using System.Windows;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	/// <summary>
	/// WPF dependency properties that let views bind to the order model.
	/// </summary>
	public interface IOrderModelProperties
	{
		/// <summary>Выбранный элемент в заказе+(можно задать выделенный элемент через Binding; возвращает OrderItem)</summary>
		DependencyProperty SelectedItem { get; }
	}
}
