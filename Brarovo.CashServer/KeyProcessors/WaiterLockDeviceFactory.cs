/*
 * Picks the waiter-lock device described by the cash server config, or returns null when none
 * applies. A non-empty serial port name wins over every HID setting. Otherwise the HID mode
 * chooses between no device, the first attached device listed in a built-in table of vendor and
 * product ids, and a device built from ids and patterns in the config. Each HID device gets two
 * regular expressions, passed as the key-inserted and key-removed patterns. Invalid configured
 * patterns are reported through the service messages and yield null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using static Brarovo.Framework.Common.Tuples;
using static System.String;
using CommonLocalResources = IxteMex.Localization.Resources.CommonLocalResources;

namespace Brarovo.CashServer.KeyProcessors
{
    /// <summary>
    /// Фабрика хид-устройств
    /// </summary>
    internal static class WaiterLockDeviceFactory
    {
        public static IWaiterLockDevice GetWaiterLockDevice(Services.Config.ICashServerConfig config)
        {
            if (!IsNullOrEmpty(config.WaiterLockPortName))
            {
                // Chosen even when the HID mode is Disabled.
                return new WaiterLockSerialDevice(config.WaiterLockPortName);
            }

            if (config.WaiterLockHidMode == WaiterLockHidMode.Disabled)
            {
                return null;
            }

            Log.Info("Enumerating HID devices");
            // ToArray forces the whole enumeration, so every attached device is logged even though
            // Auto mode stops at the first match.
            var hidDevices = HidDevice.EnumerateDevices()
                .Do(device => Log.InfoFormat("Found device: {0}", device))
                .ToArray();

            switch (config.WaiterLockHidMode)
            {
                case WaiterLockHidMode.Auto:
                {
                    // SelectMany with FirstOrDefault is lazy, so only the first device whose
                    // vendor and product pair is in the table gets its regexes compiled and a
                    // device built. The result is null when no attached device is listed.
                    var autoDevice = hidDevices
                        .SelectMany(hidDevice =>
                        {
                            Pair<string, string> patterns;
                            return !SupportedInAutoModeDevices.TryGetValue(Pair(hidDevice.VendorId, hidDevice.ProductId),
                                out patterns)
                                ? Enumerable.Empty<IWaiterLockDevice>()
                                : new WaiterLockHidDevice(hidDevice.VendorId, hidDevice.ProductId,
                                    new Regex(patterns.First, RegexOptions.Compiled), new Regex(patterns.Second, RegexOptions.Compiled)).AsSequence();
                        })
                        .FirstOrDefault();
                    return autoDevice;
                }
                case WaiterLockHidMode.Manual:
                {
                    Regex insertedPattern;
                    Regex removedPattern;
                    try
                    {
                        // A null pattern raises ArgumentNullException, which derives from
                        // ArgumentException, so it is caught below just like a malformed pattern.
                        insertedPattern = new Regex(config.WaiterLockKeyInsertedPattern, RegexOptions.Compiled);
                        removedPattern = new Regex(config.WaiterLockKeyRemovedPattern, RegexOptions.Compiled);
                    }
                    catch (System.ArgumentException ex)
                    {
                        ServiceFactory.Instance.Messages.AddErrorMessage(CommonLocalResources.ConfigFileWaiterLockError,
                            MessagesResources.WaiterLock);
                        Log.WarnFormat("A regular expression parsing error occurred: {0}", ex.Message);
                        // The error is shown to the user here, and the caller receives no device.
                        return null;
                    }
                    return new WaiterLockHidDevice(
                        config.WaiterLockHidVendorId,
                        config.WaiterLockHidProductId,
                        insertedPattern,
                        removedPattern);
                }
                default:
                    // Reached by any mode other than Auto or Manual; Disabled has already returned
                    // above.
                    return null;
            }
        }

        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(WaiterLockDeviceFactory));

        /// <summary>
        /// Keyed by the (VendorId, ProductId) pair. Each value holds the inserted pattern first and
        /// the removed pattern second, the order in which WaiterLockHidDevice receives them in
        /// Manual mode. The inserted patterns capture the key as twelve hex digits in the named
        /// group HexId.
        /// </summary>
        private static readonly IDictionary<Pair<uint, uint>, Pair<string, string>> SupportedInAutoModeDevices =
            new Dictionary<Pair<uint, uint>, Pair<string, string>>
            {
                {
                    Pair<uint, uint>(0x166F, 0x9),
                    Pair("^[aA]@(?<HexId>[0-9a-fA-F]{12})\\?",
                        "^[uU]@(([0-9a-fA-F]{12})|cdefghijklmn|CDEFGHIJKLMN)\\?")
                },
                {
                    Pair<uint, uint>(0x1C9A, 0x205),
                    Pair("^01(?<HexId>[0-9a-fA-F]{12})[0-9a-fA-F]{2}\\n", "^0000000000000000\\n")
                }
            };
    }
}
