using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Plugins {
    /// <summary>Модель для плагинной кнопки для визуальной обработки</summary>
    public interface IPluginButtonModel {
        /// <summary>Заголовок/описание кнопки</summary>
        String Caption { get; }
        
        /// <summary>Иконка выполнения действия в наборе</summary>
        String IconGeometry { get; }
    }
}
