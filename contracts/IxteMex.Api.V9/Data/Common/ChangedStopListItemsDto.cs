using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Common
{
    public class ChangedStopListItemsDto
    {
        public ChangedStopListItemsDto(Dictionary<ProductAndSize, ChangedStopListItem> currentChangedStopListItems, Dictionary<ProductAndSize, ChangedStopListItem> deletedChangedStopListItems, int revisionTo)
        {
            CurrentChangedStopListItems = currentChangedStopListItems;
            DeletedChangedStopListItems = deletedChangedStopListItems;
            RevisionTo = revisionTo;
        }

        public Dictionary<ProductAndSize, ChangedStopListItem> CurrentChangedStopListItems { get; }

        public Dictionary<ProductAndSize, ChangedStopListItem> DeletedChangedStopListItems { get; }

        public int RevisionTo { get; }
    }
}
