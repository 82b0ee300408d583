/*
 * Holds one kitchen cheque for a cooking place: its mix groups, its printer counter, and a new id
 * with an EAN-13 barcode built from that id. The public constructor takes the cheque entries from
 * all mix groups. WithEntries copies the other fields into a new cheque that has its own id and
 * barcode and only the given entries.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Brarovo.CashServer.Cheques {
	internal sealed class KitchenChequeData {
		internal KitchenChequeData(IRestaurantSection cookingPlace, Int32 printerCounter, IEnumerable<IKitchenChequeMixGroup> mixGroups) {
			if (cookingPlace == null) throw new ArgumentNullException("cookingPlace");
			if (mixGroups == null) throw new ArgumentNullException("mixGroups");
			// The list is built once, so the empty check and all later reads use the same items
			// and do not enumerate the caller's sequence again.
			var mixGroupsList = mixGroups.ToList();
			if (mixGroupsList.Count == 0) throw new ArgumentException("mixGroups is empty", "mixGroups");

			this.Id = Guid.NewGuid();
			this.Barcode = BarcodeExtensions.CreateServiceChequeBarcodeEan13(this.Id).ToString();
			this.CookingPlace = cookingPlace;
			this.PrinterCounter = printerCounter;
			this.MixGroups = mixGroupsList;
			// This is true when any group's course is not 1, for example when groups have courses
			// 1 and 2.
			this.HasHonDefaultCourses = mixGroupsList.Any(ci => ci.Course != 1);
			// This is a deferred query over the stored list, so it runs again each time it is
			// enumerated.
			this.ChequeEntries = MixGroups.SelectMany(cg => cg.BaseOrderEntries);
		}

		private KitchenChequeData(KitchenChequeData source, IEnumerable<IDishOrderEntry> chequeEntries) {
			Id = Guid.NewGuid();
			Barcode = BarcodeExtensions.CreateServiceChequeBarcodeEan13(Id).ToString();
			CookingPlace = source.CookingPlace;
			PrinterCounter = source.PrinterCounter;
			// The mix groups and the course flag come from the source cheque, so they can cover
			// more groups than the chosen entries.
			MixGroups = source.MixGroups;
			HasHonDefaultCourses = source.HasHonDefaultCourses;
			ChequeEntries = chequeEntries;
		}

		internal Guid Id { get; }
		internal Boolean HasHonDefaultCourses { get; }
		internal IRestaurantSection CookingPlace { get; }
		internal Int32 PrinterCounter { get; }

		public IEnumerable<IKitchenChequeMixGroup> MixGroups { get; }
		internal IEnumerable<IDishOrderEntry> ChequeEntries { get; }
		internal String Barcode { get; }

		// ReSharper disable once UnusedMember.Global
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "False positive")]
		internal KitchenChequeData WithEntries(IEnumerable<IDishOrderEntry> entries) {
			if (entries == null) throw new ArgumentNullException("entries");
			return new KitchenChequeData(this, entries);
		}
	}
}
