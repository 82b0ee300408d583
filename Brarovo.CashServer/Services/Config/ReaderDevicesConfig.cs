using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Xml;
using IxteMex.Common.Core;

namespace Brarovo.CashServer.Services.Config
{
    /// <summary>
    /// The card readers and the waiter lock set up on this terminal, kept in
    /// HomePathHelper.ReaderDevicesConfigFile.
    /// </summary>
    [XmlRoot("readerDevicesConfig")]
    public sealed class ReaderDevicesConfig : IReaderDevicesConfig
    {
        [XmlArray("posDevices")]
        public List<PosReaderDevice> PosDevices { get; set; } = new List<PosReaderDevice>();

        [XmlArray("keyboardDevices")]
        public List<KeyboardReaderDevice> KeyboardDevices { get; set; } = new List<KeyboardReaderDevice>();

        [XmlElement("waiterLockDevice")]
        public WaiterLockDevice WaiterLockDevice { get; set; }

        IList<PosReaderDevice> IReaderDevicesConfig.PosDevices => PosDevices;

        IList<KeyboardReaderDevice> IReaderDevicesConfig.KeyboardDevices => KeyboardDevices;

        public IEnumerable<ReaderDevice> GetReaderDevices()
        {
            var devices = PosDevices.Cast<ReaderDevice>().Concat(KeyboardDevices);
            return WaiterLockDevice == null ? devices : devices.Concat(new[] { WaiterLockDevice });
        }

        public void Save()
        {
            ObjectStateSaver.SaveObjectState(HomePathHelper.ReaderDevicesConfigFile, this);
        }

        /// <summary>
        /// A missing or unreadable file gives an empty configuration (no readers set up yet).
        /// </summary>
        public static ReaderDevicesConfig Load()
        {
            ReaderDevicesConfig config;
            ObjectStateSaver.LoadObject(HomePathHelper.ReaderDevicesConfigFile, out config);
            return config ?? new ReaderDevicesConfig();
        }
    }
}
