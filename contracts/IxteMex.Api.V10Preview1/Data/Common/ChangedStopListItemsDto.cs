using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Common
{
    [Serializable]
    public class ChangedStopListItemsDto
    {
        public ChangedStopListItemsDto(Dictionary<ProductAndSize, ChangedStopListItem> currentStopListItems, Dictionary<ProductAndSize, ChangedStopListItem> deletedStopListItems, int revisionTo)
        {
            CurrentStopListItems = currentStopListItems;
            DeletedStopListItems = deletedStopListItems;
            RevisionTo = revisionTo;
        }

        public Dictionary<ProductAndSize, ChangedStopListItem> CurrentStopListItems { get; }
        public Dictionary<ProductAndSize, ChangedStopListItem> DeletedStopListItems { get; }
        public int RevisionTo { get; }
    }
}
