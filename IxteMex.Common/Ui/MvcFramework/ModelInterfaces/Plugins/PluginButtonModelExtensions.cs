using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Api.Buttons;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Plugins
{
    public static class PluginButtonModelExtensions
    {
        /// <summary>
        /// Runs the plug-in button that the clicked model stands for through the call context handler.
        /// A set of one button shows that button; a larger set shows one group button, and its click
        /// lets the user choose the button in a popup (cancelling it runs nothing).
        /// </summary>
        public static void OnClick<TCallbackArgs, TResult>(this IPluginButtonModel<TCallbackArgs, TResult> model,
            IReadOnlyCollection<IPluginButton<TCallbackArgs, TResult>> buttons,
            Action<Func<TCallbackArgs, Action<string>, TResult>> callContextHandler)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            if (buttons == null)
                throw new ArgumentNullException(nameof(buttons));
            if (callContextHandler == null)
                throw new ArgumentNullException(nameof(callContextHandler));

            var button = buttons.Count == 1
                ? buttons.Single()
                : View.ViewManager.ShowChooserPopup(buttons, b => b.Caption, model.Caption).GetValueOrDefault();
            if (button == null)
                return;

            callContextHandler((args, changeMessage) => button.OnClick(args, changeMessage));
        }
    }
}
