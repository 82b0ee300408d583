/*
 * Pairs a StopListItem with a StopListSetterByItemMode under its own CachedEntity id.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("StopListSetterByItem")]
  public class StopListSetterByItem : CachedEntity
  {
    private StopListItem stopListItem;
    private StopListSetterByItemMode mode;

    protected StopListSetterByItem()
    {
    }

    public StopListSetterByItem(Guid id, StopListItem stopListItem, StopListSetterByItemMode mode) : base (id)
    {
      this.stopListItem = stopListItem;
      this.mode = mode;
    }

    /// <summary>
    /// In this id-only form, StopListItem stays null and Mode keeps its type's default value until
    /// set through the properties.
    /// </summary>
    public StopListSetterByItem(Guid id) : base(id)
    {
    }

    public StopListItem StopListItem
    {
      get { return stopListItem; }
      set { stopListItem = value; }
    }

    public StopListSetterByItemMode Mode {
      get { return mode; }
      set { mode = value; }
    }
  }
}
