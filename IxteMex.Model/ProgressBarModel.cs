/*
 * Disposable model for a progress bar whose only state is its caption text, held in a bindable
 * string dependency property.
 */
using Brarovo.Framework.Common;
using System.Windows;

namespace IxteMex.Model
{
    /// <summary>
    /// Модель "Полоса прогресса".
    /// </summary>
    internal class ProgressBarModel : Common.Ui.MvcFramework.DisposableModelBase<ProgressBarModel>, Common.Ui.MvcFramework.ModelInterfaces.IProgressBarModel
    {
        /// <summary>
        /// The getter casts to string, so null is accepted but no other type is.
        /// </summary>
        public static readonly DependencyProperty TextProperty = Register(owner => owner.Text);

        public string Text
        {
            get => (string) GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
    }
}
