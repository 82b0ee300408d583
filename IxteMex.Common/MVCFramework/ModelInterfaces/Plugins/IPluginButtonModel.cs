using System.Windows.Media;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Plugins
{
  /// <summary>
  /// Кнопка плагина для отображения пользователю и запуска плагина
  /// </summary>
  public interface IPluginButtonModel
  {
    /// <summary>
    /// Текст кнопки
    /// </summary>
    string Caption { get; }

    /// <summary>
    /// Иконка кнопки
    /// </summary>
    Geometry Icon { get; }
  }
}
