/*
 * Edit model for one card reader device: identity and name, type, setup method, timeout, case
 * conversion, prefix, suffix, mask and regex settings, new and dirty flags, and validity checks.
 * Update loads it from a ReaderDevice.
 */
using System;
using Brarovo.Framework.Common.CardProcessor;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IReaderDeviceEditModel : IDisposable
    {
        ReaderDevice BaseReaderDevice { get; }

        Guid Id { get; set; }

        string Name { get; set; }

        bool IsPos { get; set; }

        bool IsActive { get; set; }

        ReaderDeviceType DeviceType { get; set; }

        ApplicationReaderDevice ApplicationDevice { get; set; }

        /// <summary>
        /// Unsigned, so the timeout cannot be negative.
        /// </summary>
        uint IntercharacterTimeout { get; set; }

        ReaderDeviceSetupMethod SetupMethod { get; set; }

        ReaderDeviceCaseConversion CaseConversion { get; set; }

        string Prefix { get; set; }

        string Suffix { get; set; }

        string Mask { get; set; }

        string Regex { get; set; }

        string RemoveRegex { get; set; }

        /// <summary>
        /// IsNew and IsDirty are both settable.
        /// </summary>
        bool IsNew { get; set; }

        bool IsDirty { get; set; }

        bool CanBeRemoved { get; }

        bool IsValidName { get; }

        bool IsValidApplicationDevice { get; }
        /// <summary>
        /// The validity flags are read-only.
        /// </summary>
        bool IsValidInput { get; }
        bool IsValidPrefix { get; }
        bool IsValidSuffix { get; }

        void Update(ReaderDevice readerDevice);
    }
}
