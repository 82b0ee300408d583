/*
 * Holds a price list document header and its items in the form stored in RVDB. The constructor
 * validates the incoming DTO, copies the name, the validity dates and the optional weekly
 * schedule, and resolves each item key to the server's Product and ProductSize entities.
 * ChangeFields later replaces the header fields from an updated DTO, while the id and items stay
 * as first built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Data;
using Brarovo.Framework.Data;
using PriceListItemKey = Brarovo.CashServer.Services.Data.PriceList.PriceListItemKey;

namespace Brarovo.CashServer.Data.PriceList
{
    /// <summary>
    /// Обертка для <see cref="TreeMenuChangeDocumentHeader"/> для сохранения в RVDB.
    /// </summary>
    internal sealed class PriceListDocumentStorage
    {
        private readonly Guid id;
        private string name;
        private DateTime dateFrom;
        private DateTime dateTo;
        /// <summary>
        /// Maps each time interval to the week days it applies on; null when the document has no
        /// schedule.
        /// </summary>
        private IDictionary<ITimeInterval, ICollection<DayOfWeek>> intervals;
        private readonly IDictionary<PriceListItemKeyStorage, IPriceListItem> items;

        private PriceListDocumentStorage()
        {
        }

        public PriceListDocumentStorage(TreeMenuChangeDocumentHeaderDto document, Dictionary<PriceListItemKey, PriceListItemDto> itemDtos)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            if (itemDtos == null)
                throw new ArgumentException("Items of price list document [" + document.Id + "] is null.", "document");
            if (document.ShortName == null)
                throw new ArgumentException("Short name of price list document [" + document.Id + "] is null.", "document");
            // A schedule may be absent, but one that is present must have at least one period.
            if (document.Schedule != null && document.Schedule.Periods.Count == 0)
                throw new ArgumentException("Schedule of price list document [" + document.Id + "] is empty.", "document");

            // Id, DateFrom and DateTo are read through Value, so each must be set on the DTO.
            id = document.Id.Value;
            name = document.ShortName;
            dateFrom = document.DateFrom.Value;
            dateTo = document.DateTo.Value;
            if (document.Schedule != null)
            {
                // ToDictionary throws if two periods produce equal TimeInterval keys. Each
                // period's days are converted with WeekDays.ToDayOfWeek into a list.
                intervals = document.Schedule.Periods.ToDictionary(
                    period => (ITimeInterval)new TimeInterval(period),
                    period => (ICollection<DayOfWeek>)period.DaysOfWeek.Select(WeekDays.ToDayOfWeek).ToList());
            }
            // Keys are built from the entity instances held by the server entity manager, because
            // PriceListItemKeyStorage compares products by reference. An item without a size gets
            // a null size, and if Get returns null for a product, the key constructor throws
            // ArgumentNullException.
            items = itemDtos.ToDictionary(
                kvp => new PriceListItemKeyStorage(
                    ServiceFactory.Instance.EntitiesManager.ServerEntities.Get<Product>(kvp.Key.Product.Id),
                    kvp.Key.ProductSize != null ? ServiceFactory.Instance.EntitiesManager.ServerEntities.Get<ProductSize>(kvp.Key.ProductSize.Id) : null),
                kvp => (IPriceListItem)new PriceListItem(kvp.Value));
        }

        #region Public properties

        public Guid Id
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
        }

        public DateTime DateFrom
        {
            get { return dateFrom; }
        }

        public DateTime DateTo
        {
            get { return dateTo; }
        }

        public IDictionary<ITimeInterval, ICollection<DayOfWeek>> Intervals
        {
            get { return intervals; }
        }

        public IDictionary<PriceListItemKeyStorage, IPriceListItem> Items
        {
            get { return items; }
        }

        #endregion

        #region Public methods
        
        /// <summary>
        /// Applies the same name and schedule checks as the constructor; here a missing schedule
        /// clears the intervals to null.
        /// </summary>
        public void ChangeFields(TreeMenuChangeDocumentHeaderDto document)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            if (document.ShortName == null)
                throw new ArgumentException("Short name of price list document [" + document.Id + "] is null.", "document");
            if (document.Schedule != null && document.Schedule.Periods.Count == 0)
                throw new ArgumentException("Schedule of price list document [" + document.Id + "] is empty.", "document");

            name = document.ShortName;
            dateFrom = document.DateFrom.Value;
            dateTo = document.DateTo.Value;
            if (document.Schedule != null)
            {
                intervals = document.Schedule.Periods.ToDictionary(
                    period => (ITimeInterval)new TimeInterval(period),
                    period => (ICollection<DayOfWeek>)period.DaysOfWeek.Select(WeekDays.ToDayOfWeek).ToList());
            }
            else
            {
                intervals = null;
            }
        }

        #endregion
    }
}
