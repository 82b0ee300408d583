/*
 * Converts server-side upgrade settings and upgrade state into cash-server entities.
 * ServerUpgradeSettings is a snapshot with private setters built from the source settings. The
 * container root entity copies the common persisted fields and then builds that snapshot in
 * ConvertFrom, so Settings stays null until ConvertFrom has run. ServerUpgradeState maps the
 * source status through a fixed table and throws on any value the table lacks.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Upgrade;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

using FileDownloadItem = Brarovo.Data.FileDownloadItem;
using ServerUpgradeSettingsSource = Brarovo.Data.ServerUpgradeSettings;
using ServerUpgradeStateSource = Brarovo.Data.ServerUpgradeState;
using ServerUpgradeStatusSource = Brarovo.Data.ServerUpgradeStatus;
using JetBrains.Annotations;

namespace Brarovo.CashServer.Data.Upgrade
{
  internal sealed class ServerUpgradeSettings
  {
    [NotNull, UsedImplicitly]
    public string TargetVersion { get; private set; }

    [NotNull, UsedImplicitly]
    public LocalTimeInterval DownloadSchedule { get; private set; }

    [NotNull, UsedImplicitly]
    public IReadOnlyList<FileDownloadItem> Downloads { get; private set; }

    [CanBeNull, UsedImplicitly]
    public TimeSpan? ExpectedRmsUpgradeDuration { get; private set; }

    [UsedImplicitly]
    public int Revision { get; private set; }

    private ServerUpgradeSettings()
    {}

    public ServerUpgradeSettings(ServerUpgradeSettingsSource source)
    {
      TargetVersion = source.TargetVersion;
      DownloadSchedule = LocalTimeInterval.ConvertFrom(source.DownloadInterval);
      Downloads = source.Downloads.Files;
      // A zero or negative duration means none is expected and becomes null; 900 seconds becomes
      // 15 minutes.
      ExpectedRmsUpgradeDuration = source.ExpectedServerUpgradeDurationSeconds > 0
        ? TimeSpan.FromSeconds(source.ExpectedServerUpgradeDurationSeconds)
        : null;
      Revision = source.Revision;
    }
  }

  [ServerRootEntity]
  internal sealed class ServerUpgradeSettingsContainer: ServerEntity, IRmsAssignable<ServerUpgradeSettingsSource>, IServerUpgradeSettings
  {
    /// <summary>
    /// Declared with new, hiding the base member. The common fields are read first, then the whole
    /// settings snapshot is replaced.
    /// </summary>
    public new void ConvertFrom(ServerUpgradeSettingsSource source, IDeserializationContext cache)
    {
      ReadPersistedEntityFields(source);
      Settings = new ServerUpgradeSettings(source);
    }

    [NotNull]
    public ServerUpgradeSettings Settings { get; private set; }

    [CanBeNull]
    public TimeSpan? ExpectedRmsUpgradeDuration
    {
      // Reads through Settings, so accessing it before ConvertFrom throws a
      // NullReferenceException.
      get { return Settings.ExpectedRmsUpgradeDuration; }
    }
  }

  [ServerRootEntity]
  internal sealed class ServerUpgradeState: ServerEntity, IRmsAssignable<ServerUpgradeStateSource>
  {
    /// <summary>
    /// Several source statuses can map to one local status, so this table only converts one way.
    /// </summary>
    private static readonly IReadOnlyDictionary<ServerUpgradeStatusSource, ServerUpgradeStatus> StatusMapping =
      new Dictionary<ServerUpgradeStatusSource, ServerUpgradeStatus>()
      {
        {ServerUpgradeStatusSource.IDLE, ServerUpgradeStatus.Idle},
        {ServerUpgradeStatusSource.BACKGROUND, ServerUpgradeStatus.Background},
        {ServerUpgradeStatusSource.FOREGROUND, ServerUpgradeStatus.Foreground},
        // Примечание: для обновляемого сервера LOCK == LOCK_SHUTDOWN
        {ServerUpgradeStatusSource.LOCK, ServerUpgradeStatus.Lock},
        {ServerUpgradeStatusSource.LOCK_SHUTDOWN, ServerUpgradeStatus.Lock}
      };

    internal ServerUpgradeStatus Status { [UsedImplicitly] get; private set; }

    /// <summary>
    /// Explicit implementation, callable only through the IRmsAssignable interface.
    /// </summary>
    void IRmsAssignable<ServerUpgradeStateSource>.ConvertFrom(ServerUpgradeStateSource source, IDeserializationContext cache)
    {
      ReadPersistedEntityFields(source);
      Status = Convert(source.Status);
    }

    private static ServerUpgradeStatus Convert(ServerUpgradeStatusSource status)
    {
      ServerUpgradeStatus result;
      if (StatusMapping.TryGetValue(status, out result))
        return result;
      // Any status missing from the table is rejected, and its raw _Value is reported as the
      // actual value.
      throw new ArgumentOutOfRangeException("status", status._Value, "The value is not a valid server upgrade status.");
    }
  }
}
