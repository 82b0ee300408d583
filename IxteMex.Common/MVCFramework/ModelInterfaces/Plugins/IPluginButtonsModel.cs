using System;
using System.Windows.Input;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Plugins
{
  /// <summary>
  /// Используется для создания элементов управления, делегирующих часть своей работы плагинам
  /// </summary>
  public interface IPluginButtonsModel
  {
    /// <summary>
    /// Включены ли регистрации элементов управления
    /// </summary>
    bool IsEnabled { get; set; }

    /// <summary>
    /// Кнопка единственного плагина. null, если плагинов 0 или больше одного
    /// </summary>
    IPluginButtonModel SingleButton { get; }

    /// <summary>
    /// Команда, вызывающая обработчик зарегистрированный в этой модели и отображающую кнопку на UI.
    /// Ее следует вызывать один раз для всех плагинов этой модели
    /// </summary>
    ICommand PluginButtonCommand { get; }
  }

  /// <summary>
  /// Используется для создания элементов управления, делегирующих часть своей работы плагинам
  /// </summary>
  /// <typeparam name="TCallbackArgs">Тип параметра, передаваемого из View в обработчик</typeparam>
  /// <typeparam name="TResult">Тип значения, возвращаемого обработчиком в View</typeparam>
  public interface IPluginButtonsModel<in TCallbackArgs, out TResult> : IPluginButtonsModel
  {
    /// <summary>
    /// Регистрирует callback-метод для вызова при нажатии пользователем на элемент управления, отвечающему за функциональность плагина
    /// </summary>
    /// <param name="handler">
    /// Делегат для использования при вызове метода PluginButtonCommand. Возвращаемое значение - функция, вызывающая зарегистрированные в обработчики и возвращающая сформированный ими
    /// результат. Последний нужно привести к типу TResult
    /// Второй параметр входной функции - делегат для установки нового свойства текста кнопки
    /// </param>
    /// <returns>IDisposable, чтобы экономить время при в Dispose места обработки закрытия</returns>
    /// <exception cref="ArgumentNullException">Если handler == null</exception>
    IDisposable RegisterCallContextHandler(Action<Func<TCallbackArgs, Action<string>, TResult>> handler);
  }
}
