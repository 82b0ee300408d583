/*
 * Disposable model for an update-progress view; its single bindable flag controls whether the
 * cancel button is shown.
 */
using Brarovo.Framework.Common;

namespace IxteMex.Model
{
    /// <summary>
    /// Модель "Обновление".
    /// </summary>
    internal class UpdateProgressModel : Common.Ui.MvcFramework.DisposableModelBase<UpdateProgressModel>,
                                         Common.Ui.MvcFramework.ModelInterfaces.IUpdateProgressModel
    {
        /// <summary>
        /// Registered with true after the selector; the getter unboxes the value to bool, so the
        /// stored value must never be null.
        /// </summary>
        public static readonly System.Windows.DependencyProperty IsCancelButtonVisibleProperty =
            Register(owner => owner.IsCancelButtonVisible, true);

        public bool IsCancelButtonVisible
        {
            get => (bool) GetValue(IsCancelButtonVisibleProperty);
            set => SetValue(IsCancelButtonVisibleProperty, value);
        }
    }
}
