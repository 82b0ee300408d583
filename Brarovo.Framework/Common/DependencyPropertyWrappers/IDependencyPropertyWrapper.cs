using System.Windows;

namespace Brarovo.Framework.Common.DependencyPropertyWrappers
{
	/// <summary>
	/// Обертка над свойством типа DependencyProperty
	/// </summary>
	public interface IDependencyPropertyWrapper
	{
		/// <summary>
		/// Подписывает переданный обработчик на изменение свойства у указанного объекта
		/// </summary>
		/// <param name="dependencyObject">Объект, изменение свойства которого надо отслеживать</param>
		/// <param name="propertyChangedCallback">Обработчик</param>
		void AddValueChanged(DependencyObject dependencyObject, PropertyChangedCallback propertyChangedCallback);

		/// <summary>
		/// Отменяет подписку переданного обработчика на изменение свойства у указанного объекта
		/// </summary>
		/// <param name="dependencyObject">Объект, изменение свойства которого не надо больше отслеживать</param>
		/// <param name="propertyChangedCallback">Обработчик</param>
		void RemoveValueChanged(DependencyObject dependencyObject, PropertyChangedCallback propertyChangedCallback);
	}
}
