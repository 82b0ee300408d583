/*
 * Carries a stop-list update: a target revision, a full-update flag, the current StopListItem
 * objects and the ids of deleted items.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("StopListUpdateDto")]
  public class StopListUpdateDto
  {
    private int revisionTo;
    private bool fullUpdate;
    /// <summary>
    /// Typed as ICollection but backed by a List, so it keeps insertion order and allows the same
    /// item twice, unlike the Guid set below.
    /// </summary>
    [NotNullField, NotNull, HasDefaultValue] private readonly ICollection<StopListItem> currentStopListItems = new List<StopListItem>();
    [NotNullField, NotNull, HasDefaultValue] private readonly HashSet<Guid> deletedStopListItemIds = new HashSet<Guid>();

    protected StopListUpdateDto()
    {
    }

    /// <summary>
    /// Both collections start empty. Callers fill them through the getters, which have no setters.
    /// </summary>
    public StopListUpdateDto(int revisionTo, bool fullUpdate)
    {
      this.revisionTo = revisionTo;
      this.fullUpdate = fullUpdate;
    }

    public int RevisionTo
    {
      get { return revisionTo; }
      set { revisionTo = value; }
    }

    [NotNull]
    public ICollection<StopListItem> CurrentStopListItems
    {
      get { return currentStopListItems; }
    }

    [NotNull]
    public HashSet<Guid> DeletedStopListItemIds
    {
      get { return deletedStopListItemIds; }
    }

    public bool FullUpdate
    {
      get { return fullUpdate; }
      set { fullUpdate = value; }
    }
  }
}
