using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Buttons
{
    /// <summary>
    /// AddToggleItem returns the model, so additions can be chained; dispose the model when the
    /// button list is no longer needed.
    /// </summary>
    public interface IButtonsModel<TObj> : IBaseButtonsModel<TObj, IButtonsModel<TObj>>, IDisposable
    {
        /// <summary>
        /// Добавляет кнопку-переключатель
        /// </summary>
        /// <param name="obj">привязанный объект</param>
        /// <param name="enabled">доступность кнопки</param>
        /// <param name="name">имя кнопки</param>
        /// <param name="initialState">начальное состояние кнопки</param>
        IButtonsModel<TObj> AddToggleItem(TObj obj, bool enabled = true, string name = null, bool initialState = false);
    }
}
