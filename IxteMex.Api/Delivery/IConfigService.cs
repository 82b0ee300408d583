using System;
using IxteMex.Api.Data.Organization;

namespace IxteMex.Api.Delivery
{
    /// <summary>
    /// The delivery plugin's settings: those of its config file and those read from the host.
    /// </summary>
    internal interface IConfigService
    {
        /// <summary>
        /// Writes the config file; true when it was written.
        /// </summary>
        bool Save();

        IConception CurrentConception { get; }

        string ConfigFilePath { get; }

        string DataStorageDirectoryPath { get; }

        string DataStorageFileName { get; }

        int ServiceMethodTimeoutMilliseconds { get; }

        string DefaultServerUrl { get; }

        string ServerUrl { get; set; }

        TimeSpan ConnectToServerDelay { get; }

        Guid TerminalId { get; set; }

        bool TerminalRegistered { get; set; }

        bool TerminalWithConnectionCode { get; set; }

        bool IsLegacyTerminal { get; set; }

        Guid DepartmentId { get; }

        TimeSpan DefaultSelfServiceDeliveryDuration { get; }
    }
}
