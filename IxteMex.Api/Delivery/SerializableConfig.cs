/*
 * XML-serialized plugin config with server URL, call timeout, terminal identity and registration
 * flags, read from and written to a file through ObjectStateSaver. Load replaces a missing or
 * corrupted file with defaults and writes a successfully loaded file back.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Brarovo.Framework.Xml;

namespace IxteMex.Api.Delivery
{
    [XmlRoot("config")]
    public sealed class SerializableConfig
    {
        public const string DefaultServerUrl = "http://localhost:8080/brarovo";

        [XmlElement("serviceMethodTimeoutMilliseconds")]
        public Int32 ServiceMethodTimeoutMilliseconds { get; set; }

        [XmlElement("serverUrl")]
        public string ServerUrl { get; set; }

        [XmlElement("terminalId")]
        public Guid TerminalId { get; set; }

        [XmlElement("terminalRegistered")]
        public Boolean TerminalRegistered { get; set; }

        [XmlElement("terminalWithConnectionCode")]
        public Boolean TerminalWithConnectionCode { get; set; }

        [XmlElement("isLegacyTerminal")]
        public Boolean IsLegacyTerminal { get; set; }

        /// <summary>
        /// Under XmlSerializer's ShouldSerialize convention, the isLegacyTerminal element is
        /// written only when the flag is true.
        /// </summary>
        public bool ShouldSerializeIsLegacyTerminal()
        {
            return IsLegacyTerminal;
        }

        [XmlElement("connectToServerDelayInSeconds")]
        public Int32 ConnectToServerDelayInSeconds { get; set; }

        public TimeSpan ConnectToServerDelay
        {
            // Derived from the stored seconds; the default 60 gives a one-minute delay.
            get { return TimeSpan.FromSeconds(ConnectToServerDelayInSeconds); }
        }

        public static SerializableConfig Load(string filePath)
        {
            SerializableConfig config;
            switch (ObjectStateSaver.LoadObject(filePath, out config))
            {
                case LoadState.Missing:
                    config = GetNewSerializableConfig();
                    config.Save(filePath);
                    break;
                case LoadState.Corrupted:
                    // Suffix is local date and time to the second plus the UTC offset in hours; an
                    // existing backup is overwritten, and a failed copy is only logged so loading
                    // continues.
                    var backupPath = $"{filePath}.{DateTime.Now:yyyyMMdd_HHmmsszz}";
                    try
                    {
                        File.Copy(filePath, backupPath, true);
                        PluginContext.Log.WarnFormat("Config file {0} is corrupted, backup to {1}", filePath, backupPath);
                    }
                    catch (Exception ex)
                    {
                        PluginContext.Log.WarnFormat("Config file {0} is corrupted, backup to {1} failed: {2}", filePath, backupPath, ex);
                    }
                    // Fresh defaults carry a new TerminalId, so replacing a corrupted file gives
                    // the terminal a different id.
                    config = GetNewSerializableConfig();
                    config.Save(filePath);
                    break;
                case LoadState.Success:
                    // A successfully loaded config is written straight back to the same file.
                    config.Save(filePath);
                    break;
            }
            return config;
        }

        private static SerializableConfig GetNewSerializableConfig()
        {
            // Default timeout of 600000 ms is ten minutes.
            return new SerializableConfig
            {
                ConnectToServerDelayInSeconds = 60,
                ServerUrl = DefaultServerUrl,
                ServiceMethodTimeoutMilliseconds = 600000,
                TerminalId = Guid.NewGuid()
            };
        }

        public bool Save(string filePath)
        {
            return ObjectStateSaver.SaveObjectState(filePath, this);
        }
    }
}
