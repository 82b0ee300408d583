using System;
using System.ComponentModel;

namespace Brarovo.CashServer.Services.Api.Buttons
{
    /// <summary>
    /// Raises PropertyChanged so a shown button can follow changes to caption, icon, checked and
    /// enabled state.
    /// </summary>
    public interface IPluginButton: INotifyPropertyChanged
    {
        /// <summary>
        /// Id кнопки
        /// </summary>
        Guid Id { get; }
        
        /// <summary>
        /// Имя плагина
        /// </summary>
        string PluginName { get; }

        /// <summary>
        /// Название кнопки
        /// </summary>
        string Caption { get; }
        

        /// <summary>
        /// Иконка
        /// </summary>
        string IconGeometry { get; }

        /// <summary>
        /// Отмечена ли кнопка?
        /// </summary>
        bool IsChecked { get; }
        
        /// <summary>
        /// Доступна ли кнопка? 
        /// </summary>
        bool IsEnabled { get; }
        
        
    }
}
