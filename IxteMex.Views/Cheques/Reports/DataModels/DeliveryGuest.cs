/*
 * Describes one guest of a delivery order for reports: id, name, total and item list. The
 * item-based constructor sums only non-combo items and stores the split flag as
 * IsVisualizedInReport.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxteMex.Views.Cheques.Reports.DataModels
{
    [Serializable]
    public sealed class DeliveryGuest
    {
        public Guid Id { get; }
        public string Name { get; }
        public decimal Sum { get; }
        public IReadOnlyCollection<DeliveryOrderEntryInfo> DeliveryItems { get; }
        public bool IsVisualizedInReport { get; }

        /// <summary>
        /// Example: items with sums 100 and 50 plus a combo of 120 give Sum 150.
        /// </summary>
        public DeliveryGuest(Guid id, string name, bool splitBetweenPersons, IBuffer<DeliveryOrderEntryInfo> items)
            : this(id, name, items.Where(i => !i.IsCombo).Sum(i => i.Sum), splitBetweenPersons)
        {
            DeliveryItems = items.ToList();
        }

        public DeliveryGuest(Guid id, string name, decimal sum, bool isVisualizedInReport)
        {
            Id = id;
            Name = name;
            Sum = sum;
            IsVisualizedInReport = isVisualizedInReport;
        }
    }
}
