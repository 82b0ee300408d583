using System;
using System.Collections.Generic;
using System.Linq;
using BLToolkit.EditableObjects;
using BLToolkit.Mapping;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Data;
using PriceListItemKey = Brarovo.CashServer.Services.Data.PriceList.PriceListItemKey;

namespace Brarovo.CashServer.Data.PriceList
{
    /// <summary>
    /// DAO-объект данных из документов изменения цен.
    /// </summary>
    [FrontRootEntity]
    internal sealed class PriceListTable : FrontEntity
    {
        /// <summary>
        /// Список, содержащий данные документов изменения цен, их параметры и отредактированные цены в них.
        /// </summary>
        private List<PriceListDocumentStorage> items = new List<PriceListDocumentStorage>() ;

        /// <summary>
        /// Текущие параметры получения данных по документам цен.
        /// </summary>
        private IPriceListRequestInfo requestInfo = new PriceListRequestInfo();

        /// <summary>
        /// Создаёт экземпляр <see cref="PriceListTable"/>.
        /// </summary>
        public PriceListTable()
        {
        }

        /// <summary>
        /// Создаёт экземпляр <see cref="PriceListTable"/>.
        /// </summary>
        /// <param name="id">Идентификатор.</param>
        public PriceListTable(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Данные из документов цен.
        /// </summary>
        public IEnumerable<PriceListDocumentStorage> PriceListDocuments
        {
            // The read-only wrapper keeps callers from adding or removing documents; use
            // AddDocument and DeleteEmptyOrExpiredDocuments instead.
            get { return items.AsReadOnly(); }
        }

        /// <summary>
        /// Текущие параметры получения данных по документам цен.
        /// </summary>
        public IPriceListRequestInfo RequestInfo
        {
            // The default instance is a PriceListRequestInfo built with no arguments; ConvertFrom
            // replaces it.
            get { return requestInfo; }
            set { requestInfo = value; }
        }

        /// <summary>
        /// Replaces all documents and request parameters at once, so documents added earlier by
        /// AddDocument are dropped.
        /// </summary>
        public void ConvertFrom(Dictionary<Guid, TreeMenuChangeDocumentHeaderDto> documents,
            IEnumerable<KeyValuePair<PriceListItemKey, PriceListItemDto>> currentPrices, int revisionTo, DateTime? targetDay)
        {
            // The request info is stored before the join, so it is already replaced if building
            // the list throws.
            requestInfo = new PriceListRequestInfo(revisionTo, targetDay);
            // Each document gets only the prices whose DocumentId equals its key; prices with a
            // null DocumentId or an unknown document match nothing and are lost. A document with
            // no prices still gets an empty dictionary, and a duplicate PriceListItemKey within
            // one document makes ToDictionary throw.
            items = documents
                .GroupJoin(currentPrices, doc => (Guid?)doc.Key, item => item.Value.DocumentId, (doc, its) =>
                    new
                    {
                        Document = doc.Value,
                        Items = its.ToDictionary(kvp => kvp.Key, kvp => kvp.Value),
                    })
                .Select(item => new PriceListDocumentStorage(item.Document, item.Items))
                .ToList();
        }

        /// <summary>
        /// Добавляет новый документ, возвращает его.
        /// </summary>
        /// <param name="document">Исходный документ.</param>
        /// <returns>Созданный документ.</returns>
        public PriceListDocumentStorage AddDocument(TreeMenuChangeDocumentHeaderDto document)
        {
            // A new document starts with no prices, so DeleteEmptyOrExpiredDocuments removes it if
            // no prices are added before that call.
            var newOrder = new PriceListDocumentStorage(document, new Dictionary<PriceListItemKey, PriceListItemDto>());
            items.Add(newOrder);
            return newOrder;
        }

        /// <summary>
        /// Удаляет документы, у которых нет позиций, или неактуальные на текущий момент.
        /// Возвращает идентификаторов удалённых документов.
        /// </summary>
        /// <param name="now">Текущее время.</param>
        /// <returns>Идентификаторы удалённых документов.</returns>
        public IList<Guid> DeleteEmptyOrExpiredDocuments(DateTime now)
        {
            var docIds = new List<Guid>();

            // A document's Id is recorded only when the document itself is removed, so the
            // returned list matches the removed documents exactly.
            items.RemoveAll(doc =>
            {
                // The date range is half-open on the day of now: DateFrom is included and DateTo
                // is excluded. With DateFrom = 1st and DateTo = 5th, the document is kept on days
                // 1 to 4 and removed from day 5 on. The time of day is ignored.
                if (doc.Items.Count == 0 || now.Date < doc.DateFrom || now.Date >= doc.DateTo)
                {
                    docIds.Add(doc.Id);
                    return true;
                }
                return false;
            });

            return docIds;
        }
    }
}
