using Brarovo.CashServer.LinqToDB.AdoNetHelpers;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// The local database's table names that EntitiesStorage checks and logs, each the name its
    /// table's helper writes to.
    /// </summary>
    internal static class DataTableNames
    {
        public const string EgaisMarksInfo = EgaisMarkInfoHelpers.TableName;
        public const string EgaisProductsInfo = EgaisProductInfoHelpers.TableName;
        public const string EntitiesVersion = EntitiesVersionHelpers.TableName;
        public const string FrontEntities = FrontEntityItemHelpers.TableName;
        public const string MenuChangeDocumentItems = MenuChangeDocumentItemHelpers.TableName;
        public const string MenuChangeDocuments = MenuChangeDocumentHelpers.TableName;
        public const string PosAvailabilityChangedEvent = PosAvailabilityChangedEventHelpers.TableName;
        public const string ProductsAllergenGroups = ProductsAllergenGroupsItemHelpers.TableName;
        public const string UploadQueue = UploadQueueItemHelpers.TableName;
    }
}
