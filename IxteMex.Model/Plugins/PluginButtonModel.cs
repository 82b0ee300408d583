/*
 * Exposes one plugin button to the UI by reading its caption and icon geometry from the wrapped
 * button on every access.
 */
using System;
using Brarovo.CashServer.Services.Api.Buttons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Plugins;

namespace IxteMex.Model.Plugins
{
    internal sealed class PluginButtonModel<TCallbackArgs, TResult> : IPluginButtonModel<TCallbackArgs, TResult>
    {
        private readonly IPluginButton<TCallbackArgs, TResult> button;

        public PluginButtonModel(IPluginButton<TCallbackArgs, TResult> button)
        {
            // A null button is rejected here, so the property getters never have to check for it.
            if (button == null)
            {
                throw new ArgumentNullException("button");
            }
            this.button = button;
        }

        public string Caption
        {
            get { return button.Caption; }
        }

        public string IconGeometry
        {
            get { return button.IconGeometry; }
        }
    }
}
