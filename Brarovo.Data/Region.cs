using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
  /// <summary>
  /// Регион. Географический регион или регион в зале ресторана.
  /// </summary>
  [RootEntity]
  [DataClass("Region")]
  public class Region : LocalizableNamePersistedEntity
  {
    /// <summary>
    /// Although this constructor is public, it is advisable not to call it in C# code, because it is
    /// intended for RPC purposes only.
    /// </summary>
    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public Region()
    {
    }

    /// <summary>
    /// This is the constructor to call from code, since the parameterless one is marked obsolete
    /// and serves RPC only.
    /// </summary>
    public Region(Guid id, LocalizableValue name)
      : base(id, name)
    {
    }
  }
}
