/*
 * Holds a banquet's optional creation and modification timestamps and a string-to-string property
 * bag. Either date may be null, and both can be set through the constructor or the setters.
 */
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;

#nullable disable
namespace Brarovo.Data;

[DataClass("BanquetInfo")]
public class BanquetInfo
{
    private DateTime? createDate;
    private DateTime? modifiedDate;
    /// <summary>
    /// The dictionary is created with the object and exposed only through a getter, so callers add
    /// and remove entries in place and never replace it.
    /// </summary>
    [NotNullField]
    [HasDefaultValue]
    private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

    public BanquetInfo()
    {
    }

    public BanquetInfo(DateTime? createDate, DateTime? modifiedDate)
    {
      this.createDate = createDate;
      this.modifiedDate = modifiedDate;
    }

    public DateTime? CreateDate
    {
      get => this.createDate;
      set => this.createDate = value;
    }

    public Dictionary<string, string> Properties => this.properties;

    public DateTime? ModifiedDate
    {
      get => this.modifiedDate;
      set => this.modifiedDate = value;
    }
}
