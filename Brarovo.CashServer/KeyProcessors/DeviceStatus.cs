/*
 * Wraps one device poll result, either a DeviceError code or a key byte array, and turns it into a
 * status message. DeviceStatusComparer defines when two results count as the same: same error
 * code, or both error-free with matching key bytes.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.KeyProcessor;
using System;

namespace Brarovo.CashServer.KeyProcessors
{
    /// <summary>
    /// Exactly one of the two holds: an error code, or a key array with NoError.
    /// </summary>
    internal struct DeviceStatus
    {
        private readonly DeviceError error;

        private readonly byte[] key;

        public DeviceStatus(DeviceError error)
        {
            this.error = error;
            key = null;
        }

        /// <summary>
        /// A null key still gives NoError and HasError false, so ToString reports it as not
        /// inserted.
        /// </summary>
        public DeviceStatus(byte[] key)
        {
            error = DeviceError.NoError;
            this.key = key;
        }

        public bool HasError
        {
            get { return error != DeviceError.NoError; }
        }

        public byte[] KeyNumber
        {
            get { return key; }
        }

        public DeviceError Error
        {
            get { return error; }
        }

        public override string ToString()
        {
            switch (error)
            {
                case DeviceError.NoError:
                    // A null or all-zero key is reported as "not inserted".
                    if (key != null && key.Any(x => x != 0))
                        return "Key inserted";
                    return "Key not inserted";
                case DeviceError.ResponseTimeout:
                    return "Response timed out";
                case DeviceError.OpenPortFailed:
                    return "Failed to open port";
                case DeviceError.WritePortFailed:
                    return "Failed to send request";
                case DeviceError.ReadPortFailed:
                    return "Failed to read response";
                case DeviceError.InvalidData:
                    return "Failed to parse data";
                case DeviceError.NotConnected:
                    return "Device is not connected";
                // Any DeviceError value not listed above falls back to this text.
                default:
                    return "Unknown status";
            }
        }
    }

    internal sealed class DeviceStatusComparer : IEqualityComparer<DeviceStatus>
    {
        private DeviceStatusComparer()
        {
        }

        /// <summary>
        /// Error-free statuses match when they hold the same array instance, both null, or equal
        /// bytes: {1,2} and a separate {1,2} are equal, while null and {0} are not. Error statuses
        /// compare only their codes, since their keys are always null.
        /// </summary>
        public bool Equals(DeviceStatus x, DeviceStatus y)
        {
            if (x.HasError != y.HasError)
                return false;
            if (!x.HasError)
                return x.KeyNumber == y.KeyNumber
                    || (x.KeyNumber != null && y.KeyNumber != null && x.KeyNumber.SequenceEqual(y.KeyNumber));
            return x.Error == y.Error;
        }

        public int GetHashCode(DeviceStatus obj)
        {
            // A constant hash is enough here because DistinctUntilChanged only calls Equals.
            return 0;
        }

        /// <summary>
        /// The constructor is private, so this shared instance is the only way to obtain the
        /// comparer.
        /// </summary>
        public static readonly IEqualityComparer<DeviceStatus> Instance = new DeviceStatusComparer();
    }
}
