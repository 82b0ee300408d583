/*
 * Editable contract for a card reader device: it wraps a ReaderDevice, exposes its settings such
 * as type, timeout, prefix, suffix, mask and regexes for editing, and reports validity through
 * IsValid flags.
 */
using System;
using Brarovo.Framework.Common.CardProcessor;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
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
		/// Declared as uint, so the timeout can never be negative.
		/// </summary>
		uint IntercharacterTimeout { get; set; }

		ReaderDeviceSetupMethod SetupMethod { get; set; }

		ReaderDeviceCaseConversion CaseConversion { get; set; }

		string Prefix { get; set; }

		string Suffix { get; set; }

		string Mask { get; set; }

		string Regex { get; set; }

		string RemoveRegex { get; set; }

		bool IsNew { get; set; }

		bool IsDirty { get; set; }

		bool CanBeRemoved { get; }

		bool IsValidName { get; }

		bool IsValidApplicationDevice { get; }

		bool IsValidInput { get; }

		bool IsValidPrefix { get; }

		bool IsValidSuffix { get; }

		void Update(ReaderDevice readerDevice);
	}
}
