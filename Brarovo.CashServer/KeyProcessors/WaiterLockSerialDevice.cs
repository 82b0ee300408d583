/*
 * Reads a waiter key from a device on a serial port by polling. Each cycle sends a one-byte
 * request, collects a fixed nine-byte reply through the port's DataReceived event and publishes
 * the resulting DeviceStatus through DeviceStatusSubject. Poll, OnDataReceived, SchedulePoll and
 * OnTimeoutAction form one chain of delayed tasks, and the shared flags, buffer and port are used
 * under the base class's LockObj. A cycle ends with a valid reply, a read, write or open error, or
 * the response timeout, and each ending schedules the next Poll. Start and Pause only set the
 * started flag; the chain notices a pause at its next step and stops itself.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Brarovo.Framework.Common;
using static Brarovo.Framework.Common.Tuples;

namespace Brarovo.CashServer.KeyProcessors
{
    /// <summary>
    /// Устройство предоставления ключа официанта через последовательный порт
    /// </summary>
    internal sealed class WaiterLockSerialDevice : WaiterLockDeviceBase
    {
        /// <summary>
        /// One start flag, six key bytes, one stop flag and one checksum byte.
        /// </summary>
        private const int DeviceResponseLength = 9;

        /// <summary>
        /// Set by Start and cleared by Pause; the polling chain ends at its next step once this is
        /// false.
        /// </summary>
        private bool started;

        /// <summary>
        /// True while a Poll chain is running or scheduled, so a Start soon after a Pause resumes
        /// the existing chain instead of launching a second one.
        /// </summary>
        private bool pollingActive;

        /// <summary>
        /// True from a successful request write until a complete reply, an error or the timeout.
        /// Data arriving outside that window is logged and ignored.
        /// </summary>
        private bool waitingResponse;

        /// <summary>
        /// Set after a read or write failure so that the next Poll closes the port before opening
        /// it again.
        /// </summary>
        private bool needReopenPortFlag;

        private readonly string portName;

        private readonly SerialPort port;

        private readonly ReadBuffer buffer;

        private static readonly byte[] Request = { 49 };

        private static readonly TimeSpan ResponseTimeout = TimeSpan.FromMilliseconds(250);

        private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(250);

        /// <summary>
        /// 250 ms + 250 ms = 500 ms, used as the retry delay after every failure.
        /// </summary>
        private static readonly TimeSpan ErrorPollInterval = ResponseTimeout.Add(PollInterval);

        private bool disposed;

        /// <summary>
        /// Lets the pending timeout continuation be cancelled once a cycle ends another way; a new
        /// source is created for every request.
        /// </summary>
        private CancellationTokenSource responseTimeoutPollCancellation;

        internal WaiterLockSerialDevice(string portName)
        {
            this.portName = portName;
            // The 5000 ms timeouts bound the blocking Read and Write calls; a TimeoutException
            // from either one leads to the port being reopened.
            port = new SerialPort(portName)
            {
                ReadTimeout = 5000,
                WriteTimeout = 5000
            };
            // Subscribed once for the port's lifetime; DisposeManaged unsubscribes.
            port.DataReceived += OnDataReceived;
            buffer = new ReadBuffer();
        }

        public override void Start()
        {
            lock (LockObj)
            {
                // After a fatal error the device stays stopped, and Start is silently ignored.
                if (CompletedWithError || started)
                {
                    return;
                }

                if (!pollingActive)
                {
                    // The new task blocks on LockObj until Start returns, so its first Poll
                    // already sees started as true.
                    TaskUtils.Run(Poll);
                    pollingActive = true;
                }

                started = true;
                Log.Debug("Polling started");
            }
        }

        public override void Pause()
        {
            lock (LockObj)
            {
                // Nothing is cancelled here. The pending Poll, SchedulePoll or timeout step sees
                // started as false and clears pollingActive.
                started = false;
                Log.Debug("Polling paused");
            }
        }

        public override string ToString()
        {
            return string.Format("PortName={0}", portName);
        }

        protected override void CompleteWithError(Exception ex)
        {
            lock (LockObj)
            {
                // Marks the chain as ended before the base class records the error.
                pollingActive = false;
            }
            base.CompleteWithError(ex);
        }

        protected override void DisposeManaged()
        {
            base.DisposeManaged();

            // The base cleanup runs on every call, but the port is detached and disposed only
            // once.
            if (disposed)
            {
                return;
            }

            port.DataReceived -= OnDataReceived;
            port.Dispose();

            disposed = true;
        }

        private void OnDataReceived(object sender, SerialDataReceivedEventArgs args)
        {
            var needPublish = false;
            var status = default(Pair<DeviceStatus, Exception>);
            try
            {
                lock (LockObj)
                {
                    // Checked first, so a reply arriving after the timeout or after an error is
                    // dropped unread; the next Poll clears the buffer and discards port input
                    // anyway.
                    if (!waitingResponse)
                    {
                        Log.Warn("Unexpected response from device");
                        return;
                    }
                    // Only character data is read; other event types are skipped.
                    if (args.EventType != SerialData.Chars)
                    {
                        return;
                    }

                    try
                    {
                        // A reply can arrive over several events, and the buffer keeps filling
                        // across them until nine bytes are in.
                        buffer.ReadFrom((SerialPort) sender);
                    }
                    catch (Exception ex)
                    {
                        Log.ErrorFormat("Failed to read data from port: {0}", ex.Message);
                        // Port-level failures lead to a reopen and a retry after
                        // ErrorPollInterval. Any other exception propagates out of the event
                        // handler with nothing published.
                        if (ex is InvalidOperationException || ex is TimeoutException)
                        {
                            needReopenPortFlag = true;
                            status = Pair(new DeviceStatus(DeviceError.ReadPortFailed), ex);
                            needPublish = SchedulePoll(ErrorPollInterval);
                            return;
                        }
                        throw;
                    }

                    if (!buffer.ReadCompleted)
                    {
                        return;
                    }

                    byte[] keyNumber;
                    try
                    {
                        // Throws on a bad start flag, stop flag or checksum. The status then
                        // carries InvalidData, and the port is kept open.
                        keyNumber = buffer.GetKeyNumber();
                    }
                    catch (Exception ex)
                    {
                        status = Pair(new DeviceStatus(DeviceError.InvalidData), ex);
                        needPublish = SchedulePoll(ErrorPollInterval);
                        return;
                    }

                    waitingResponse = false;
                    // A success status carries the six key bytes and no exception; the next
                    // request follows after PollInterval.
                    status = Pair(new DeviceStatus(keyNumber), (Exception) null);
                    needPublish = SchedulePoll(PollInterval);
                    return;
                }
            }
            finally
            {
                if (needPublish)
                {
                    // Published outside the lock, so subscribers run without LockObj held. Nothing
                    // is published when SchedulePoll found the device paused.
                    DeviceStatusSubject.OnNext(status);
                }
            }
        }

        /// <summary>
        /// Entry point for TaskUtils.Run and SchedulePoll; only the timeout path passes a real
        /// token.
        /// </summary>
        private void Poll()
        {
            Poll(CancellationToken.None);
        }

        private void Poll(CancellationToken cancellationToken)
        {
            var needPublish = false;
            var status = default(Pair<DeviceStatus, Exception>);
            try
            {
                lock (LockObj)
                {
                    // A paused device or a cancelled timeout cycle ends the chain here.
                    if (!started || cancellationToken.IsCancellationRequested)
                    {
                        pollingActive = false;
                        return;
                    }

                    // Drops any partial reply left from the previous cycle.
                    buffer.Clear();

                    if (needReopenPortFlag)
                    {
                        needReopenPortFlag = false;
                        if (port.IsOpen)
                        {
                            try
                            {
                                port.Close();
                                Log.DebugFormat("Port {0} closed", port.PortName);
                            }
                            catch (System.IO.IOException ex)
                            {
                                // A failed close is only logged; the IsOpen check below then
                                // decides whether to open the port again.
                                Log.Error("Error closing port", ex);
                            }
                        }
                    }

                    if (!port.IsOpen)
                    {
                        Log.DebugFormat("Trying to open port {0}", port.PortName);
                        try
                        {
                            port.Open();
                            // DTR and RTS are raised after every successful open.
                            port.DtrEnable = true;
                            port.RtsEnable = true;
                        }
                        catch (ArgumentException ex)
                        {
                            // An ArgumentException from Open is treated as permanent: polling ends
                            // through CompleteWithError instead of retrying.
                            CompleteWithError(ex);
                            return;
                        }
                        catch (Exception ex)
                        {
                            // Access or I/O errors are published as OpenPortFailed and retried
                            // after 500 ms. Any other exception is logged and rethrown.
                            if (ex is UnauthorizedAccessException || ex is System.IO.IOException)
                            {
                                status = Pair(new DeviceStatus(DeviceError.OpenPortFailed), ex);
                                needPublish = SchedulePoll(ErrorPollInterval);
                                return;
                            }
                            Log.Error("Failed to open serial port", ex);
                            throw;
                        }
                        Log.DebugFormat("Port {0} opened", port.PortName);
                    }

                    try
                    {
                        // Stale input is discarded before the request, so the bytes read next
                        // belong to this request.
                        port.DiscardInBuffer();
                        port.Write(Request, 0, Request.Length);
                        // Set only after the write succeeds, so data that arrives after a failed
                        // write is ignored.
                        waitingResponse = true;
                    }
                    catch (Exception ex)
                    {
                        Log.ErrorFormat("Failed to write data to port: {0}", ex.Message);
                        if (ex is System.IO.IOException || ex is InvalidOperationException || ex is TimeoutException)
                        {
                            needReopenPortFlag = true;
                            status = Pair(new DeviceStatus(DeviceError.WritePortFailed), ex);
                            needPublish = SchedulePoll(ErrorPollInterval);
                            return;
                        }
                        throw;
                    }

                    // Runs inside the lock, so the timeout source is replaced before
                    // OnDataReceived can handle a reply.
                    SchedulePollAfterResponseTimeout();
                }
            }
            finally
            {
                if (needPublish)
                {
                    DeviceStatusSubject.OnNext(status);
                }
            }
        }

        /// <summary>
        /// Ends the current cycle: it cancels the timeout continuation, clears waitingResponse and,
        /// unless the device is paused, schedules Poll after the delay. The returned value tells
        /// callers whether to publish their status.
        /// </summary>
        private bool SchedulePoll(TimeSpan delay)
        {
            lock (LockObj)
            {
                if (responseTimeoutPollCancellation != null)
                {
                    responseTimeoutPollCancellation.Cancel();
                }
                waitingResponse = false;
                if (!started)
                {
                    pollingActive = false;
                    return false;
                }
            }
            // Scheduled outside the lock; the delayed Poll takes the lock itself.
            Task.Delay(delay).ContinueWith(_ => { Poll(); });

            return true;
        }

        private void SchedulePollAfterResponseTimeout()
        {
            // SchedulePoll cancels this source when the cycle ends first, which keeps
            // OnTimeoutAction from running.
            responseTimeoutPollCancellation = new CancellationTokenSource();
            Task.Delay(ResponseTimeout)
                .ContinueWith(OnTimeoutAction, responseTimeoutPollCancellation.Token);
        }

        /// <summary>
        /// Runs only when no reply, error or cancellation ended the cycle within ResponseTimeout.
        /// </summary>
        private void OnTimeoutAction(Task task)
        {
            lock (LockObj)
            {
                waitingResponse = false;
                if (!started)
                {
                    pollingActive = false;
                    return;
                }
            }
            // Published outside the lock. The next request follows at once, with no extra
            // PollInterval.
            DeviceStatusSubject.OnNext(new Pair<DeviceStatus, Exception>(new DeviceStatus(DeviceError.ResponseTimeout), null));
            // Passing the token lets a SchedulePoll that cancels in the meantime stop this Poll at
            // its start.
            Poll(responseTimeoutPollCancellation.Token);
        }

        /// <summary>
        /// Обёртка над буфером данных от устройства
        /// </summary>
        private sealed class ReadBuffer
        {
            private const byte StartFlag = 2;

            private const byte StopFlag = 3;

            /// <summary>
            /// Fixed size; ReadFrom never reads past it.
            /// </summary>
            private readonly byte[] buffer = new byte[DeviceResponseLength];

            private int length;

            internal bool ReadCompleted
            {
                get { return length >= DeviceResponseLength; }
            }

            internal void ReadFrom(SerialPort port)
            {
                // Example: with 4 bytes held and 10 waiting on the port, min(10, 9 − 4) = 5 bytes
                // are read and length becomes 9, which completes the reply. The extra bytes are
                // discarded by the next Poll.
                var canReadCount = DeviceResponseLength - length;
                length += port.Read(buffer, length, Math.Min(port.BytesToRead, canReadCount));
            }

            internal byte[] GetKeyNumber()
            {
                if (buffer[0] != StartFlag)
                {
                    throw new Exception(string.Format("Invalid start flag in response. Response body: {0}.",
                        GetBufferAsHexString()));
                }
                // Index 7 must hold StopFlag.
                if (buffer[DeviceResponseLength - 2] != StopFlag)
                {
                    throw new Exception(string.Format("Invalid stop flag in response. Response body: {0}.",
                        GetBufferAsHexString()));
                }
                // The checksum is the XOR of bytes 1 to 6 and must equal byte 8. For example, key
                // bytes 01 02 03 04 05 06 give 01^02=03, ^03=00, ^04=04, ^05=01, ^06=07.
                byte crc = 0;
                for (var i = 1; i <= 6; i++)
                {
                    crc ^= buffer[i];
                }
                if (crc != buffer[DeviceResponseLength - 1])
                {
                    throw new Exception(string.Format("Invalid crc in response. Response body: {0}.",
                        GetBufferAsHexString()));
                }
                // Only the six bytes between the flags are returned, in a new array.
                var actualBytes = new byte[6];
                Array.Copy(buffer, 1, actualBytes, 0, 6);
                return actualBytes;
            }

            private string GetBufferAsHexString()
            {
                // Only the bytes actually received are shown, so a short or invalid reply is
                // logged as it arrived.
                return HexStringHelper.ToHexString(buffer, 0, length);
            }

            internal void Clear()
            {
                // Resetting the length is enough, because the next ReadFrom overwrites the old
                // bytes from index 0.
                length = 0;
            }
        }
    }
}
