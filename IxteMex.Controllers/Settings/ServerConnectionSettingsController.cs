/*
 * Lets the user enter the server connection code in a popup and stores it on the settings model
 * passed in, which must not be null.
 */
using System;
using System.Windows;
using IxteMex.Api;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;


namespace IxteMex.Controllers.Settings
{
    internal sealed class ServerConnectionSettingsController : PopupController
    {
        private readonly IServerConnectionSettingsModel model;

        public ServerConnectionSettingsController(IServerConnectionSettingsModel model, IPopup popup) : base(popup)
        {
            if (model == null) throw new ArgumentNullException("model");

            this.model = model;

            Events.EnterConnectionCode += Events_OnEnterConnectionCode;
        }

        private void Events_OnEnterConnectionCode(object sender, RoutedEventArgs e)
        {
            var code = ViewManager.ShowServerConnectionCodePopup(model);
            // The model's Code setter runs only when the popup returned a value different from the
            // current one; an equal code leaves the model untouched.
            if (model.Code != code)
                model.Code = code;
        }
    }
}
