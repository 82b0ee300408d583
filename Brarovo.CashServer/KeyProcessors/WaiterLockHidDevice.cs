/*
 * Reads a key holder that sends its messages as keystrokes from one HID device, chosen by vendor
 * and product ID. Device presence is checked again on Start and on each device-change
 * notification, and a status is published only when the connected state changes. Raw input from
 * that device is decoded into a character buffer and matched against the key-inserted and
 * key-removed patterns. A match publishes the key status, while a gap longer than
 * InterCharacterTimeout with unmatched text publishes an InvalidData error. While the device is
 * sending, keyboard messages are marked handled so they do not reach other handlers. Shared state
 * is guarded by LockObj, and statuses are published outside it.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using System.Text.RegularExpressions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.KeyProcessor;
using Brarovo.Framework.Common;
using Brarovo.Framework.Windows;
using Brarovo.Framework.Src;
using System.Threading.Tasks;
using System.Reactive.Linq;
using System.Reactive.Disposables;

namespace Brarovo.CashServer.KeyProcessors
{
    /// <summary>
    /// Ключница, подключаемая как HID-устройство.
    /// </summary>
    internal sealed class WaiterLockHidDevice : WaiterLockDeviceBase
    {
        // между символами в сообщении от устройства выдержка не должна превышать этого значения
        private static readonly TimeSpan InterCharacterTimeout = TimeSpan.FromMilliseconds(150);

        /// <summary>
        /// Once this much time has passed since the device's last raw input, the next keyboard
        /// message lifts the input block and clears the buffer.
        /// </summary>
        private static readonly TimeSpan InputTimeout = TimeSpan.FromMilliseconds(150);

        private readonly uint vendorId;
        private readonly uint productId;
        private readonly Regex keyInsertedRegex;
        private readonly Regex keyRemovedRegex;
        private HidDevice hidDevice;

        // Пока от ключницы идут сообщения, клавиатурный ввод блокируется: нельзя передавать эти сообщения
        // обработчикам по умолчанию (например, системному), иначе при совпадении сочетаний клавиш с ключницей
        // может быть самопроизвольно запущён системный браузер и т.д.
        private bool blockInputFlag;

        private readonly IKeyboardEventMonitorService keyboardEventMonitor;

        private readonly KeyboardBuffer keyboardBuffer = new KeyboardBuffer();

        /// <summary>
        /// Both stamps start at construction, so the first input timeout is measured from that
        /// moment.
        /// </summary>
        private TimeStamp lastInputDateTime = TimeStamp.Now();
        private TimeStamp lastCharacterDateTime = TimeStamp.Now();

        private bool disposed;
        private readonly CompositeDisposable subscriptions;

        /// <summary>
        /// These two fields remember the last published connection state. Setting
        /// connectedStatusUpdated to false forces the next check to publish.
        /// </summary>
        private bool connectedStatusUpdated;
        private bool wasDeviceConnected;

        internal WaiterLockHidDevice(
            uint vendorId, uint productId, Regex keyInsertedRegex, Regex keyRemovedRegex)
        {
            this.vendorId = vendorId;
            this.productId = productId;
            this.keyInsertedRegex = keyInsertedRegex;
            this.keyRemovedRegex = keyRemovedRegex;
            keyboardEventMonitor = ServiceFactory.Instance.KeyboardEventMonitor;

            subscriptions = new CompositeDisposable(
                keyboardEventMonitor.KeyboardMessagesObservable.Subscribe(KeyboardMessageHandler),
                keyboardEventMonitor.RawInputMessagesObservable.Subscribe(InputMessageHandler),
                keyboardEventMonitor.DevicesChangedObservable.Subscribe(DevicesChangedHandler)
            );
        }

        #region class: WaiterLockHidDevice

        /// <summary>
        /// Начать опрос устройства.
        /// Вызывается только один раз - до начала опроса.
        /// </summary>
        public override void Start()
        {
            TaskUtils.Run(CheckDeviceConnected);
        }

        /// <summary>
        /// Приостановить опрос устройства
        /// </summary>
        public override void Pause()
        {
        }

        /// <summary>
        /// Освободить управляемые ресурсы. 
        /// </summary>
        protected override void DisposeManaged()
        {
            // Base disposal runs first and completes the status subject; only then are the event
            // subscriptions released. The class's own disposed flag stops repeat calls from
            // disposing the subscriptions twice.
            base.DisposeManaged();
            if (disposed)
                return;
            subscriptions.Dispose();
            disposed = true;
        }

        public override string ToString()
        {
            return string.Format("VendorId={0}, ProductId={1}, KeyInsertedPattern=\"{2}\", KeyRemovedPattern=\"{3}\"",
                vendorId, productId, keyInsertedRegex, keyRemovedRegex);
        }

        #endregion

        #region method: EnumerateDevices

        private void EnumerateDevices()
        {
            // Takes the first device whose IDs both match. When none is present the result is
            // null, and InputMessageHandler then ignores all raw input.
            hidDevice = HidDevice.EnumerateDevices()
                .FirstOrDefault(device => device.VendorId == vendorId && device.ProductId == productId);
        }

        #endregion

        #region event handling

        private void KeyboardMessageHandler(KeyboardMessageEventArgs e)
        {
            lock (LockObj)
            {
                // в случае таймаута накопления информации от ключницы, сбросить блок ввода
                if (IsInputTimeout())
                {
                    blockInputFlag = false;
                    keyboardBuffer.Clear();
                }
                // A message that is already handled stays handled. Otherwise, messages with codes
                // from 0x0100 to 0x0109 are swallowed while the block is on.
                e.Handled = e.Handled || blockInputFlag && (e.Msg.message >= 0x0100 && e.Msg.message <= 0x0109);
            }
        }

        private void InputMessageHandler(RawInputEventArgs e)
        {
            lock (LockObj)
            {
                // When no device matched, or the input comes from another handle, the block is
                // lifted and the event is ignored, so typing on other keyboards passes through.
                if (hidDevice == null)
                {
                    blockInputFlag = false;
                    return;
                }
                if (e.DeviceHeader != hidDevice.Handle)
                {
                    blockInputFlag = false;
                    return;
                }

                blockInputFlag = true;

                // Shift state is tracked for every event from the device, key-ups included.
                // lastInputDateTime is refreshed even when the event yields no character.
                keyboardBuffer.Append(e);

                lastInputDateTime = TimeStamp.Now();
                var c = keyboardBuffer.TranslateMessage(e);
                if (c == '\0')
                    return;

                keyboardBuffer.Append(c);

                lastCharacterDateTime = TimeStamp.Now();
            }

            // A completed message ends handling here. Otherwise a check is scheduled one
            // InterCharacterTimeout later. Every character schedules its own check, so earlier
            // checks see a newer character stamp and do nothing.
            if (CheckIfNotificationComplete())
                return;

            Task.Delay(InterCharacterTimeout)
                .ContinueWith(_ => CheckInterCharacterTimeout());
        }

        private void DevicesChangedHandler(Unit unit)
        {
            TaskUtils.Run(CheckDeviceConnected);
        }

        #endregion

        #region check

        private void CheckDeviceConnected()
        {
            bool deviceConnected;
            lock (LockObj)
            {
                EnumerateDevices();
                deviceConnected = hidDevice != null;
                // Example: the first check with the device absent publishes NotConnected and sets
                // connectedStatusUpdated, and later absent checks return early. When the device
                // appears, the state differs, so the flag is reset and the key-not-inserted status
                // is published once.
                if (deviceConnected != wasDeviceConnected)
                {
                    connectedStatusUpdated = false;
                }
                if (connectedStatusUpdated)
                    return;
                connectedStatusUpdated = true;
                wasDeviceConnected = deviceConnected;
            }

            DeviceStatusSubject
                .OnNext(deviceConnected ? KeyNotInsertedStatus() : new Pair<DeviceStatus, Exception>(new DeviceStatus(DeviceError.NotConnected), null));
        }

        /// <summary>
        /// Проверить, не случился ли тайм-аут между символами и если да - выдать ошибку о некорректных входных данных.
        /// </summary>
        private void CheckInterCharacterTimeout()
        {
            string charBuffer;
            lock (LockObj)
            {
                // Nothing is reported for an empty buffer, or if a character arrived within the
                // last InterCharacterTimeout. Otherwise the partial text is taken and cleared
                // under the lock, then sent as InvalidData with the text in the exception message.
                if (!IsInterCharacterTimeout())
                    return;

                charBuffer = keyboardBuffer.CharBuffer;
                keyboardBuffer.Clear();
            }
            DeviceStatusSubject
                .OnNext(new Pair<DeviceStatus, Exception>(
                    new DeviceStatus(DeviceError.InvalidData),
                    new Exception(string.Format("Invalid data from device: {0}", charBuffer))));
        }

        /// <summary>
        /// Проверить, является ли строка с полным содержимым буфера сообщением от устройства, сообщающим о том, 
        /// что ключ извлечён или вставлен: если да - выдать соответствующее состояние устройства в <see cref="WaiterLockDeviceBase.DeviceStatusSubject"/>.
        /// </summary>
        private bool CheckIfNotificationComplete()
        {
            bool isNotificationComplete = false;
            var notify = default(Pair<DeviceStatus, Exception>);
            lock (LockObj)
            {
                var inputBuffer = keyboardBuffer.CharBuffer;
                // The removal pattern is tested first against the whole buffer. The inserted
                // pattern counts only when its HexId group matched, and that group's text is
                // converted to the key number bytes.
                if (keyRemovedRegex.Match(inputBuffer).Success)
                {
                    isNotificationComplete = true;
                    notify = KeyNotInsertedStatus();
                }
                else
                {
                    var match = keyInsertedRegex.Match(inputBuffer);
                    if (match.Groups["HexId"].Success)
                    {
                        isNotificationComplete = true;
                        var keyNumber = HexStringHelper.ToByteArray(match.Groups["HexId"].Value);
                        notify = new Pair<DeviceStatus, Exception>(new DeviceStatus(keyNumber), null);
                    }
                }
                // Clearing on a match also resets the shift state, so the next message starts
                // fresh. The status is published after the lock is released.
                if (isNotificationComplete) // сброс буфера
                    keyboardBuffer.Clear();
            }
            if (isNotificationComplete)
                DeviceStatusSubject.OnNext(notify);
            return isNotificationComplete;
        }

        #endregion

        private bool IsInterCharacterTimeout()
        {
            // The comparison is strictly greater-than, so a gap exactly equal to the timeout does
            // not count.
            return keyboardBuffer.CharBufferLength > 0 && (TimeStamp.Now() - lastCharacterDateTime > InterCharacterTimeout);
        }

        private bool IsInputTimeout()
        {
            return TimeStamp.Now() - lastInputDateTime > InputTimeout;
        }
    }
}
