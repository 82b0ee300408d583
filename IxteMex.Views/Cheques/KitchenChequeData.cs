/*
 * Holds one kitchen cheque: the cooking place, the printer counter value, the mix groups and the
 * dish entries to print, plus a fresh Id and the service barcode derived from it. WithEntries
 * makes a copy that keeps place, counter and groups but prints other entries under a new Id and
 * barcode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Views.Cheques.Xslt;
using Brarovo.CashServer.Cheques;

namespace IxteMex.Views.Cheques
{
    internal sealed class KitchenChequeData
    {
        internal KitchenChequeData(IRestaurantSection cookingPlace, int printerCounter, IEnumerable<IKitchenChequeMixGroup> mixGroups)
        {
            if (cookingPlace == null)
                throw new ArgumentNullException(nameof(cookingPlace));
            if (mixGroups == null)
                throw new ArgumentNullException(nameof(mixGroups));
            // Materialised once so the emptiness check, the course scan and the entry projection
            // all see the same groups.
            var chequeMixGroups = mixGroups.ToList();
            if (chequeMixGroups.Count == 0)
                throw new ArgumentException("mixGroups is empty", nameof(mixGroups));

            Id = Guid.NewGuid();
            Barcode = BarcodeExtensions.CreateServiceChequeBarcode(Id).ToString();
            this.cookingPlace = cookingPlace;
            this.printerCounter = printerCounter;
            this.mixGroups = chequeMixGroups;
            // True as soon as any group is in a course other than 1; with groups in courses 1 and
            // 2 it is true, and with all in course 1 it is false.
            hasHonDefaultCourses = chequeMixGroups.Any(ci => ci.Course != 1);
            // The entries are not copied: SelectMany is lazy, so the flattening is redone on each
            // enumeration over the stored list.
            chequeEntries = chequeMixGroups.SelectMany(cg => cg.BaseOrderEntries);
        }

        /// <summary>
        /// Shares the source's groups and course flag, so those still describe every group even
        /// when the new entries are a subset.
        /// </summary>
        private KitchenChequeData(KitchenChequeData source, IEnumerable<IDishOrderEntry> chequeEntries)
        {
            Id = Guid.NewGuid();
            Barcode = BarcodeExtensions.CreateServiceChequeBarcode(Id).ToString();
            cookingPlace = source.cookingPlace;
            printerCounter = source.printerCounter;
            mixGroups = source.mixGroups;
            hasHonDefaultCourses = source.hasHonDefaultCourses;
            this.chequeEntries = chequeEntries;
        }

        internal Guid Id { get; }

        internal bool HasHonDefaultCourses => hasHonDefaultCourses;

        internal IRestaurantSection CookingPlace => cookingPlace;

        internal int PrinterCounter => printerCounter;

        public IEnumerable<IKitchenChequeMixGroup> MixGroups => mixGroups;

        internal IEnumerable<IDishOrderEntry> ChequeEntries => chequeEntries;

        internal string Barcode { get; }

        /// <summary>
        /// The new cheque keeps the source's counter value, so both carry the same printer number
        /// but different barcodes.
        /// </summary>
        internal KitchenChequeData WithEntries(IEnumerable<IDishOrderEntry> entries)
        {
            if (entries == null)
                throw new ArgumentNullException(nameof(entries));

            return new KitchenChequeData(this, entries);
        }

        private readonly IRestaurantSection cookingPlace;
        private readonly int printerCounter;
        private readonly IEnumerable<IKitchenChequeMixGroup> mixGroups;
        private readonly IEnumerable<IDishOrderEntry> chequeEntries;
        private readonly bool hasHonDefaultCourses;
    }
}
