/*
 * Model for the shutdown screen, holding one string property that the constructor fills with the
 * localized wait message.
 */
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Model
{
    sealed class ShutdownScreenModel : DisposableModelBase<ShutdownScreenModel>,
        IShutdownScreenModel
    {
        public ShutdownScreenModel()
        {
            Information = CommonUILocalResources.ShutdownWaitMessage;
        }

        /// <summary>
        /// Information is writable, unlike the read-only keys of SessionModel, so the screen text
        /// can be replaced after construction.
        /// </summary>
        public static readonly DependencyProperty InformationProperty = Register<string>(o => o.Information);

        public string Information { get { return (string) GetValue(InformationProperty); } set { SetValue(InformationProperty, value); } }
    }

}
