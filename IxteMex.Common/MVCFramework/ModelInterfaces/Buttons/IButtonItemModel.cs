using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Buttons
{
    /// <summary>
    /// One button with its optional action.
    /// </summary>
    public interface IButtonItemModel
    {
        string Name { get; set; }
        bool Enabled { get; set; }
        /// <summary>
        /// Метод отображения можно задавать до вызова DoModal(), но нельзя сбрасывать в процессе диалога
        /// </summary>
        bool Selected { get; set; }
        Action Action { get; }
    }

    public interface IButtonItemModel<out TObj> : IButtonItemModel
    {
        TObj Object { get; }
    }
}
