/*
 * Presents the plugin buttons of one kind to the UI. The constructor sorts the buttons by caption
 * and decides from their count what SingleButton shows: nothing, the one button, or a shared
 * "Plugins" entry. Clicks arrive through PluginButtonCommand, and each click is forwarded together
 * with the full button list and a handler that the view must register first through
 * RegisterCallContextHandler. Registering and clearing that handler must both happen on the UI
 * thread, and only one handler may be registered at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Input;
using Brarovo.CashServer.Services.Api.Buttons;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Plugins;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;

namespace IxteMex.Model.Plugins
{
    internal sealed class PluginButtonsModel<TCallbackArgs, TResult>: ModelBase<PluginButtonsModel<TCallbackArgs, TResult>>,
        IPluginButtonsModel<TCallbackArgs, TResult>
    {
        /// <summary>
        /// IsEnabled defaults to true.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = Register(o => o.IsEnabled, true);


        private readonly IReadOnlyCollection<IPluginButton<TCallbackArgs, TResult>> buttons;
        /// <summary>
        /// This is null until a handler is registered and again after the returned disposable is
        /// disposed; clicks in that state throw.
        /// </summary>
        private Action<Func<TCallbackArgs, Action<string>, TResult>> callContextHandler;


        /// <summary>
        /// Used as SingleButton when there are two or more buttons; it has the localized "Plugins"
        /// caption and no icon.
        /// </summary>
        private sealed class OtherPluginsButton : IPluginButtonModel<TCallbackArgs, TResult>
        {
            public static readonly IPluginButtonModel<TCallbackArgs, TResult> Instance = new OtherPluginsButton();


            public string Caption
            {
                get { return AdditionalOperationsLocalResources.Plugins; }
            }

            public string IconGeometry
            {
                get { return null; } 
            }
        }


        public PluginButtonsModel(IEnumerable<IPluginButton<TCallbackArgs, TResult>> buttons)
        {
            if (buttons == null)
            {
                throw new ArgumentNullException("buttons");
            }
            // Copied into a list, so later changes to the source sequence are not seen. The
            // ordering by caption also fixes the order passed to OnClick.
            this.buttons = buttons.OrderBy(x => x.Caption).ToList();
            // Computed once here, because the button list never changes after construction.
            SingleButton = GetSingleButton();
            PluginButtonCommand = new RelayCommand<IPluginButtonModel<TCallbackArgs, TResult>>(OnPluginButtonClick, null);
        }

        public IPluginButtonModel SingleButton { get; }

        public bool IsEnabled
        {
            get { return (bool) GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public ICommand PluginButtonCommand { get; }

        /// <summary>
        /// Throws if a handler is already registered; the current one must be disposed before
        /// registering another.
        /// </summary>
        public IDisposable RegisterCallContextHandler(Action<Func<TCallbackArgs, Action<string>, TResult>> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }
            if (callContextHandler != null)
            {
                throw new InvalidOperationException("Handler has already been registered.");
            }
            UiDispatcher.VerifyAccess();
            callContextHandler = handler;
            // Disposing the returned object clears the handler, which makes a new registration
            // possible.
            return Disposable.Create(() =>
            {
                UiDispatcher.VerifyAccess();
                callContextHandler = null;
            });
        }

        private void OnPluginButtonClick(IPluginButtonModel<TCallbackArgs, TResult> button)
        {
            if (button == null)
            {
                throw new ArgumentNullException("button");
            }
            if (callContextHandler == null)
            {
                throw new InvalidOperationException("Handler hasn't been registered yet.");
            }
            // The click goes out with every button, not just the clicked one, and with the current
            // handler.
            button.OnClick(buttons, callContextHandler);
        }

        /// <summary>
        /// Zero buttons give null, exactly one gives that button wrapped in its own model, and any
        /// higher count gives the shared OtherPluginsButton instance.
        /// </summary>
        private IPluginButtonModel<TCallbackArgs, TResult> GetSingleButton()
        {
            switch (buttons.Count)
            {
                case 0:
                    return null;
                case 1:
                    return new PluginButtonModel<TCallbackArgs, TResult>(buttons.Single());
                default:
                    return OtherPluginsButton.Instance;
            }
        }
    }
}
