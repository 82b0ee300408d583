using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    /// <summary>
    /// Model for the screen shown while the terminal starts: the startup sets its text, progress bar
    /// and cancel button.
    /// </summary>
    sealed class LoadingScreenModel : DisposableModelBase<LoadingScreenModel>, ILoadingScreenModel
    {
        public static readonly DependencyProperty InformationProperty = Register<string>(o => o.Information);
        public static readonly DependencyProperty IsProgressBarVisibleProperty = Register<bool>(o => o.IsProgressBarVisible);
        public static readonly DependencyProperty IsCancelButtonVisibleProperty = Register<bool>(o => o.IsCancelButtonVisible);

        public LoadingScreenModel()
        {
            // The startup runs as soon as the screen is shown; the progress bar is hidden only
            // while a dialog of the startup is open.
            IsProgressBarVisible = true;
        }

        public string Information { get { return (string) GetValue(InformationProperty); } set { SetValue(InformationProperty, value); } }
        public bool IsProgressBarVisible { get { return (bool) GetValue(IsProgressBarVisibleProperty); } set { SetValue(IsProgressBarVisibleProperty, value); } }
        public bool IsCancelButtonVisible { get { return (bool) GetValue(IsCancelButtonVisibleProperty); } set { SetValue(IsCancelButtonVisibleProperty, value); } }
    }
}
