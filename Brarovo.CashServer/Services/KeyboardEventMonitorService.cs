using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Brarovo.CashServer.Services.KeyProcessor;
using Brarovo.Framework.Common;
using Brarovo.Framework.Windows;
using Brarovo.Input.Processors.Services.Keyboard;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// The keyboard messages of the UI thread, before any control gets them (a subscriber that
    /// sets Handled keeps a message from the UI), and the raw keyboard input of the process. Raw
    /// input goes to one window a process, so it is taken from <see cref="KeyboardInputService"/>'s.
    /// The keys a keyboard reader types while <see cref="KeyboardDriver"/> reads them come marked
    /// handled: they are a card, not typing.
    /// </summary>
    internal sealed class KeyboardEventMonitorService : IKeyboardEventMonitorService
    {
        /// <summary>WM_KEYFIRST..WM_KEYLAST: WM_KEYDOWN, WM_KEYUP, WM_CHAR ... WM_UNICHAR.</summary>
        private const int KeyFirstMessage = 0x0100;
        private const int KeyLastMessage = 0x0109;

        private readonly Subject<KeyboardMessageEventArgs> keyboardMessages = new Subject<KeyboardMessageEventArgs>();
        private readonly Subject<RawInputEventArgs> rawInputMessages = new Subject<RawInputEventArgs>();
        private readonly Subject<Unit> devicesChanged = new Subject<Unit>();
        private readonly object sync = new object();
        private Dispatcher uiDispatcher;
        private bool disposed;

        private KeyboardEventMonitorService()
        {
            KeyboardInputService.Instance.RawKeyboardInput += OnRawKeyboardInput;
            KeyboardInputService.Instance.HardwareDevicesChanged += OnHardwareDevicesChanged;
        }

        /// <summary>The one monitor of the process, as the raw input it takes is one.</summary>
        public static KeyboardEventMonitorService Instance { get; } = new KeyboardEventMonitorService();

        public IObservable<KeyboardMessageEventArgs> KeyboardMessagesObservable => keyboardMessages;

        public IObservable<RawInputEventArgs> RawInputMessagesObservable => rawInputMessages;

        public IObservable<Unit> DevicesChangedObservable => devicesChanged;

        /// <summary>
        /// Starts taking the messages of the WPF application's thread (from any thread: the hook
        /// is set there); with no WPF application (the service, the console) there is no UI to keep
        /// keys from.
        /// </summary>
        public void Init()
        {
            var dispatcher = Application.Current?.Dispatcher;
            lock (sync)
            {
                if (dispatcher == null || uiDispatcher != null || disposed)
                    return;
                uiDispatcher = dispatcher;
            }
            dispatcher.BeginInvoke(new Action(() => ComponentDispatcher.ThreadPreprocessMessage += OnThreadPreprocessMessage));
        }

        public void Dispose()
        {
            Dispatcher dispatcher;
            lock (sync)
            {
                if (disposed)
                    return;
                disposed = true;
                dispatcher = uiDispatcher;
            }
            KeyboardInputService.Instance.RawKeyboardInput -= OnRawKeyboardInput;
            KeyboardInputService.Instance.HardwareDevicesChanged -= OnHardwareDevicesChanged;
            dispatcher?.BeginInvoke(new Action(() => ComponentDispatcher.ThreadPreprocessMessage -= OnThreadPreprocessMessage));
            keyboardMessages.OnCompleted();
            rawInputMessages.OnCompleted();
            devicesChanged.OnCompleted();
        }

        private void OnThreadPreprocessMessage(ref MSG msg, ref bool handled)
        {
            if (msg.message < KeyFirstMessage || msg.message > KeyLastMessage)
                return;
            var args = new KeyboardMessageEventArgs(msg, handled || KeyboardDriver.Instance.IsReaderTyping);
            keyboardMessages.OnNext(args);
            handled = args.Handled;
        }

        private void OnRawKeyboardInput(IntPtr device, WinApi.RawKeyboard keyboard)
        {
            rawInputMessages.OnNext(new RawInputEventArgs(device, keyboard.MakeCode, keyboard.Flags));
        }

        private void OnHardwareDevicesChanged(object sender, EventArgs<IReadOnlyList<IHardwareKeyboardDevice>> e)
        {
            devicesChanged.OnNext(Unit.Default);
        }
    }
}
