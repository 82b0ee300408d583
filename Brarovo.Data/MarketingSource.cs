/*
 * Persisted root entity that names a marketing source and keeps a list of attached source strings.
 * The id goes to PersistedEntity. Name defaults to an empty string and its setter rejects null.
 */
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;

#nullable disable
namespace Brarovo.Data;

[RootEntity]
[DataClass("MarketingSource")]
public class MarketingSource : PersistedEntity
{
    [NotNullField]
    [HasDefaultValue]
    private string name = "";
    /// <summary>
    /// Created once and exposed getter-only, so entries are changed in place. Being a List, it
    /// keeps insertion order and allows duplicate strings.
    /// </summary>
    [NotNullField]
    [HasDefaultValue]
    private readonly List<string> attachedSources = new List<string>();

    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public MarketingSource()
    {
    }

    public MarketingSource(Guid id, string name)
      : base(id)
    {
      this.name = name;
    }

    public string Name
    {
      get => this.name;
      set
      {
        string str = value;
        if (!(str == null))
        {
          this.name = str;
        }
        else
        {
          ArgumentNullException e = new ArgumentNullException(nameof (value), "Unable to assign null to property marked as NotNull");
          throw e;
        }
      }
    }

    public List<string> AttachedSources => this.attachedSources;
}
