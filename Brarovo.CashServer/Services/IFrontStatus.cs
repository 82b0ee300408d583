using System.Collections.Generic;
using System.Globalization;
using System.IO;

using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
  /// <summary>
  /// Статус фронта, который содержит информацию о процессах, происходивших на нижнем уровне.
  /// Содержит: информацию о проблемах в БД, необработанные исключения и т.д. и т.п.
  /// </summary>
  public interface IFrontStatus
  {
    /// <summary>
    /// Информация о терминале.
    /// </summary>
    ITerminal Terminal { get; }

    /// <summary>
    /// Информация группы ресторанов.
    /// </summary>
    IGroup RestaurantGroup { get; }

    /// <summary>
    /// Количество кассовых регистраторов.
    /// </summary>
    int CashRegistersCount{get;}

    /// <summary>
    /// Секции ресторана.
    /// </summary>
    IReadOnlyCollection<IRestaurantSection> RestaurantSections { get;}

    /// <summary>
    /// Является ли кассовый сервер, к которому подключен фронт, серверным.
    /// </summary>
    bool IsMainCash { get; }

    
    #region collect info
    /// <summary>
    /// Members below are gathered for diagnostics and support reports.
    /// </summary>
    string Version { get; }
    int? CrmId { get; }
    CultureInfo CultureInfo { get; }
    string ComputerName { get; }
    /// <summary>
    /// A host may have several addresses, hence a collection.
    /// </summary>
    IReadOnlyCollection<string> AgentAddresses { get; }
    DriveInfo CashServerDriveInfo { get; }
    /// <summary>
    /// Memory sizes are ulong since values can go past the int range.
    /// </summary>
    ulong TotalPhysicalMemory { get; }
    ulong AvailablePhysicalMemory { get; }
    ConnectionStatus ServerConnectionStatus { get; }
    /// <summary>
    /// Sync revision last received from the server.
    /// </summary>
    int ServerSyncRevision { get; }
    int UnhandledExceptionsCount { get; }

    /// <summary>
    /// The Get methods format the collected values as text for reports.
    /// </summary>
    string GetIdentificationInfo();
    string GetNetworkInfo();
    string GetDiagnosticInfo();
    string GetAgentInfo();
    string GetLicenseInfo();
    string GetMemoryInfo();
    #endregion
  }
}
