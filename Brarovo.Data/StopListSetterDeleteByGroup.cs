/*
 * Holds an optional group id under its own CachedEntity id; both the id-only constructor and a
 * null groupId leave GroupId null.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("StopListSetterDeleteByGroup")]
  public class StopListSetterDeleteByGroup : CachedEntity
  {
    private Guid? groupId;

    protected StopListSetterDeleteByGroup()
    {
    }

    public StopListSetterDeleteByGroup(Guid id, Guid? groupId) : base (id)
    {
      this.groupId = groupId;
    }

    public StopListSetterDeleteByGroup(Guid id) : base(id)
    {
    }

    public Guid? GroupId
    {
      get { return groupId; }
      set { groupId = value; }
    }
  }
}
