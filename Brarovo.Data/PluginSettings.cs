/*
 * Persisted root entity holding one plugin's settings as a raw string, keyed by plugin, optionally
 * bound to another entity by id, with a version number and display name. The two text fields carry
 * NotNullField: their setters throw on null and both start as empty strings.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [RootEntity()]
  [DataClass("PluginSettings")]
  public class PluginSettings : PersistedEntity
  {
    private Guid pluginKey;
    /// <summary>
    /// Null when no entity id is given, as with the shorter constructor.
    /// </summary>
    private Guid? boundEntityId;
    
    private int version;
    [NotNullField]
    [HasDefaultValue]
    private string displayName = "";
    [NotNullField]
    [HasDefaultValue]
    private string rawValue = "";

    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public PluginSettings()
    {
    }

    /// <summary>
    /// Arguments are stored as given; the null checks live only in the setters.
    /// </summary>
    public PluginSettings(Guid id, Guid pluginKey, Guid? boundEntityId, int version, string displayName, string rawValue)
      : base(id)
    {
      this.pluginKey = pluginKey;
      this.boundEntityId = boundEntityId;
      this.version = version;
      this.displayName = displayName;
      this.rawValue = rawValue;
    }

    /// <summary>
    /// Leaves boundEntityId null and version zero.
    /// </summary>
    public PluginSettings(Guid id, Guid pluginKey, string displayName, string rawValue)
      : base(id)
    {
      this.pluginKey = pluginKey;
      this.displayName = displayName;
      this.rawValue = rawValue;
    }

    public Guid PluginKey
    {
      get { return pluginKey; }
      set { pluginKey = value; }
    }

    public Guid? BoundEntityId
    {
      get { return boundEntityId; }
      set { boundEntityId = value; }
    }

    public int Version
    {
      get { return version; }
      set { version = value; }
    }

    public string DisplayName
    {
      get { return displayName; }
      set 
      {
        // Refuses null so the NotNullField mark on the field holds for later assignments.
        if (value == null)
        {
          throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        }
        displayName = value; 
      }
    }

    public string RawValue
    {
      get { return rawValue; }
      set 
      {
        if (value == null)
        {
          throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        }
        rawValue = value; 
      }
    }
  }
}
