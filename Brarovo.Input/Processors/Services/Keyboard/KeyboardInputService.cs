using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Windows;
using log4net;

namespace Brarovo.Input.Processors.Services.Keyboard
{
    /// <summary>
    /// Takes the raw input of every keyboard (Windows' WM_INPUT, through a message-only window on
    /// a thread of its own, in the background too), tells each key's device, and passes the keys
    /// on to <see cref="KeyboardDriver"/>, which makes the card swipes of keyboard readers out of
    /// them. Listening starts with the first <see cref="Configurate"/>.
    /// </summary>
    public sealed class KeyboardInputService : IKeyboardInputService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(KeyboardInputService));

        /// <summary>KLF_NOTELLSHELL: the layout is loaded for translating only, not shown as the user's.</summary>
        private const uint KeyboardLayoutNoTellShell = 0x80;

        /// <summary>Translation leaves the keyboard state (dead keys) of the user's typing as it was.</summary>
        private const uint ToUnicodeKeepKeyboardState = 4;

        private readonly object sync = new object();
        private readonly Dictionary<IntPtr, byte[]> keyStates = new Dictionary<IntPtr, byte[]>();
        private IReadOnlyList<HardwareKeyboardDevice> hardware = new HardwareKeyboardDevice[0];
        private IReaderDevicesConfig config;
        private Dispatcher listener;
        private IntPtr usLayout;

        private KeyboardInputService()
        {
        }

        public static KeyboardInputService Instance { get; } = new KeyboardInputService();

        public event EventHandler<EventArgs<IReaderDevicesConfig>> ConfigChanged;

        public event EventHandler<EventArgs<IReadOnlyList<IHardwareKeyboardDevice>>> HardwareDevicesChanged;

        public event EventHandler<EventArgs<IRawInputItem>> KeyPressed;

        /// <summary>
        /// Every raw keyboard input as Windows gives it (the device and its RAWKEYBOARD), on the
        /// listening thread: the one raw input registration of the process, shared.
        /// </summary>
        internal event Action<IntPtr, WinApi.RawKeyboard> RawKeyboardInput;

        public void Configurate(IReaderDevicesConfig config, bool save)
        {
            if (config == null)
                throw new ArgumentNullException(nameof(config));
            if (save)
                config.Save();
            lock (sync)
            {
                this.config = config;
            }
            KeyboardDriver.Instance.DropReads();
            Start();
            ConfigChanged?.Invoke(this, new EventArgs<IReaderDevicesConfig>(config));
        }

        public IReadOnlyList<IHardwareKeyboardDevice> EnumerateHardwareKeyboardDevices()
        {
            return HardwareKeyboardDevice.Enumerate();
        }

        /// <summary>
        /// Adds a keyboard reader found by a standard swipe from a keyboard no reader is bound to
        /// (the reader setup screen's search), set up to read standard swipes, and saves it.
        /// Null when the keyboard is not known or no configuration was given yet.
        /// </summary>
        internal KeyboardReaderDevice AddFoundReader(IntPtr device)
        {
            IReaderDevicesConfig current;
            HardwareKeyboardDevice keyboard;
            lock (sync)
            {
                current = config;
                keyboard = hardware.FirstOrDefault(x => x.Handle == device);
            }
            if (current == null || keyboard == null)
                return null;
            var reader = new KeyboardReaderDevice
            {
                Id = Guid.NewGuid(),
                Name = keyboard.DeviceDescription,
                Type = ReaderDeviceType.KeyboardPos,
                DeviceName = keyboard.DeviceDescription,
                DeviceId = keyboard.HardwareId,
                SetupMethod = ReaderDeviceSetupMethod.RegexFilter,
                Regex = TrackFilterMatcher.StandardSwipeRegex,
                CaseConversion = ReaderDeviceCaseConversion.AutoDetect,
                IsAutoSettings = true
            };
            current.KeyboardDevices.Add(reader);
            Log.InfoFormat("Reader found on {0} ({1})", keyboard.DeviceDescription, keyboard.HardwareId);
            Configurate(current, true);
            return reader;
        }

        /// <summary>Stops listening; the next <see cref="Configurate"/> starts again.</summary>
        internal void Stop()
        {
            Dispatcher stopped;
            lock (sync)
            {
                stopped = listener;
                listener = null;
            }
            stopped?.InvokeShutdown();
        }

        private void Start()
        {
            lock (sync)
            {
                if (listener != null)
                    return;
                using (var started = new ManualResetEventSlim())
                {
                    var thread = new Thread(() => Listen(started)) { IsBackground = true, Name = nameof(KeyboardInputService) };
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                    started.Wait();
                }
            }
        }

        private void Listen(ManualResetEventSlim started)
        {
            HwndSource window = null;
            try
            {
                // HWND_MESSAGE (-3) as the parent: a window that only takes messages.
                window = new HwndSource(new HwndSourceParameters(nameof(KeyboardInputService)) { ParentWindow = new IntPtr(-3), WindowStyle = 0 });
                window.AddHook(WndProc);
                var keyboards = new[]
                {
                    // HID usage page 1 (generic desktop), usage 6 (keyboard).
                    new WinApi.RawInputDevice
                    {
                        UsagePage = 1,
                        Usage = 6,
                        Flags = WinApi.RawInputDeviceFlags.RIDEV_INPUTSINK | WinApi.RawInputDeviceFlags.RIDEV_DEVNOTIFY,
                        Target = window.Handle
                    }
                };
                if (!WinApi.RegisterRawInputDevices(keyboards, 1, (uint)Marshal.SizeOf(typeof(WinApi.RawInputDevice))))
                    throw new InvalidOperationException("Raw keyboard input not registered: " + WinApi.GetLastErrorMessage());
                usLayout = WinApi.LoadKeyboardLayout("00000409", KeyboardLayoutNoTellShell);
                listener = Dispatcher.CurrentDispatcher;
            }
            catch (Exception ex)
            {
                Log.Error("Keyboard readers will not be read", ex);
                window?.Dispose();
                return;
            }
            finally
            {
                started.Set();
            }
            RefreshHardware();
            Dispatcher.Run();
            window.Dispose();
        }

        private IntPtr WndProc(IntPtr hwnd, int message, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                if (message == WinApi.WM_INPUT)
                    OnRawInput(lParam);
                else if (message == WinApi.WM_INPUT_DEVICE_CHANGE)
                    HardwareDevicesChanged?.Invoke(this, new EventArgs<IReadOnlyList<IHardwareKeyboardDevice>>(RefreshHardware()));
            }
            catch (Exception ex)
            {
                Log.Error("Keyboard input not processed", ex);
            }
            return IntPtr.Zero;
        }

        private IReadOnlyList<HardwareKeyboardDevice> RefreshHardware()
        {
            var devices = HardwareKeyboardDevice.Enumerate();
            lock (sync)
            {
                hardware = devices;
            }
            return devices;
        }

        private void OnRawInput(IntPtr rawInput)
        {
            var headerSize = (uint)Marshal.SizeOf(typeof(WinApi.RawInputHeader));
            var size = 0U;
            WinApi.GetRawInputData(rawInput, WinApi.RID_INPUT, IntPtr.Zero, ref size, headerSize);
            if (size == 0)
                return;
            var buffer = Marshal.AllocHGlobal((int)size);
            try
            {
                if (WinApi.GetRawInputData(rawInput, WinApi.RID_INPUT, buffer, ref size, headerSize) != size)
                    return;
                var header = (WinApi.RawInputHeader)Marshal.PtrToStructure(buffer, typeof(WinApi.RawInputHeader));
                if (header.Type != WinApi.RawInputDeviceType.RIM_TYPEKEYBOARD)
                    return;
                var keyboard = (WinApi.RawKeyboard)Marshal.PtrToStructure(buffer + (int)headerSize, typeof(WinApi.RawKeyboard));
                RawKeyboardInput?.Invoke(header.Device, keyboard);
                OnKey(header.Device, keyboard);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        private void OnKey(IntPtr device, WinApi.RawKeyboard keyboard)
        {
            var isKeyDown = (keyboard.Flags & WinApi.RawInputScanCodeFlags.RI_KEY_BREAK) == 0;
            ReaderDevice readerDevice;
            KeyboardReaderDevice keyboardReader;
            lock (sync)
            {
                var hardwareId = hardware.FirstOrDefault(x => x.Handle == device)?.HardwareId;
                var readers = hardwareId == null || config == null ? new List<ReaderDevice>() : config.GetReaderDevices().Where(x => string.Equals(x.DeviceId, hardwareId, StringComparison.OrdinalIgnoreCase)).ToList();
                readerDevice = readers.FirstOrDefault();
                keyboardReader = readers.OfType<KeyboardReaderDevice>().FirstOrDefault();
            }
            var item = Translate(device, keyboard, isKeyDown, readerDevice);
            KeyPressed?.Invoke(this, new EventArgs<IRawInputItem>(item));
            // Key.None: the fake keys (VKey 0xFF) some key sequences come with.
            if (!IsModifier(item.Key) && item.Key != Key.None)
                KeyboardDriver.Instance.Process(device, keyboardReader, item);
        }

        /// <summary>
        /// What the key typed, with the Shift, Ctrl and Alt keys of its own device held as that
        /// device pressed them (a reader's Shift is not the keyboard's).
        /// </summary>
        private RawInputItem Translate(IntPtr device, WinApi.RawKeyboard keyboard, bool isKeyDown, ReaderDevice readerDevice)
        {
            // The generic modifier keys (VK_SHIFT, VK_CONTROL, VK_MENU) come as such, and their state is what ToUnicodeEx reads.
            var key = KeyInterop.KeyFromVirtualKey(keyboard.VKey);
            byte[] state;
            if (!keyStates.TryGetValue(device, out state))
                keyStates[device] = state = new byte[256];
            state[keyboard.VKey] = (byte)(isKeyDown ? 0x80 : 0);
            var capsLock = (WinApi.GetKeyState(WinApi.VK_CAPITAL) & 1) != 0;
            if (IsModifier(key) || !isKeyDown)
                return new RawInputItem(isKeyDown, readerDevice, key, null, capsLock);
            var text = new StringBuilder(4);
            var length = WinApi.ToUnicodeEx(keyboard.VKey, keyboard.MakeCode, state, text, text.Capacity, ToUnicodeKeepKeyboardState, usLayout);
            char? character = length == 1 && !char.IsControl(text[0]) ? text[0] : null;
            return new RawInputItem(true, readerDevice, key, character, capsLock);
        }

        private static bool IsModifier(Key key)
        {
            return key == Key.LeftShift || key == Key.RightShift || key == Key.LeftCtrl || key == Key.RightCtrl
                || key == Key.LeftAlt || key == Key.RightAlt || key == Key.CapsLock;
        }
    }
}
