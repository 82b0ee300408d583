using System;

namespace IxteMex.Api.Management
{
    [Serializable]
    public class PluginInfo
    {
        public PluginInfo(string name, string type, string version, int? syncRevision, string configsPath, string storagePath, string backupsPath)
        {
            Name = name;
            Type = type;
            Version = version;
            SyncRevision = syncRevision;
            ConfigsPath = configsPath;
            StoragePath = storagePath;
            BackupsPath = backupsPath;
        }

        public string Name { get; }
        public string Type { get; }
        public string Version { get; }
        public int? SyncRevision { get; }
        public string ConfigsPath { get; }
        public string StoragePath { get; }
        public string BackupsPath { get; }
    }
}
