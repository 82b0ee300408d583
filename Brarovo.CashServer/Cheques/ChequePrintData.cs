/*
 * Turns the kitchen mix groups of one order into the set of kitchen cheques to print, and wraps a
 * finished XML cheque document with the restaurant section it is meant for. KitchenChequesData
 * builds all cheque data at once in its constructor: CreateChequesData groups mix groups by
 * cooking place, adds summary cheques for sections that print them, and SplitByCheque cuts each
 * group into one or more cheques, each numbered through the printer counter. The result is kept as
 * a list, and the accessors refuse to return anything when no cheque was produced, so callers
 * check IsEmpty first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Framework.Common;
using JetBrains.Annotations;

namespace Brarovo.CashServer.Cheques
{
    internal sealed class KitchenChequesData
    {
        /// <summary>
        /// Shared across all instances so an order with no mix groups gets an empty list without a
        /// new allocation; this class never adds to it.
        /// </summary>
        private static readonly IEnumerable<IRestaurantSection> EmptySectionList = Array.Empty<IRestaurantSection>();
        private static readonly List<KitchenChequeData> EmptyKitchenChequesData = new List<KitchenChequeData>();

        [NotNull]
        private readonly IBaseOrder order;
        [NotNull]
        private readonly ChequeCommonData chequeCommonData;
        [NotNull]
        private readonly List<KitchenChequeData> chequesData;

        /// <summary>
        /// Only the order, common data and mix groups are null-checked; printerCounter and the
        /// transformation are passed on as given, and the transformation may be null.
        /// </summary>
        internal KitchenChequesData([NotNull] ChequeCommonData chequeCommonData, [NotNull] IBaseOrder order,
            [NotNull] IEnumerable<IKitchenChequeMixGroup> mixGroups, bool printBarCode, bool isServiceCheque,
            [NotNull] IPrinterCounter printerCounter, Func<KitchenChequeData, KitchenChequeData> additionalChequeDataTransformation = null)
        {
            if (chequeCommonData == null) throw new ArgumentNullException("chequeCommonData");
            if (order == null) throw new ArgumentNullException("order");
            if (mixGroups == null) throw new ArgumentNullException("mixGroups");

            this.order = order;
            this.chequeCommonData = chequeCommonData;

            // ToList forces the whole query to run here, once, so the Update calls on mix groups
            // and the printer counter increments happen during construction and are not repeated
            // on later reads of Cheques.
            var mixGroupsList = mixGroups.ToList();
            chequesData = mixGroupsList.Count == 0
                ? EmptyKitchenChequesData
                : CreateChequesData(mixGroupsList, printBarCode, isServiceCheque, additionalChequeDataTransformation, printerCounter)
                    .ToList();
        }

        private static IEnumerable<KitchenChequeData> CreateChequesData(ICollection<IKitchenChequeMixGroup> mixGroups,
            bool printBarCode, bool isServiceCheque, Func<KitchenChequeData, KitchenChequeData> additionalChequeDataTransformation, IPrinterCounter printerCounter)
        {
            // A mix group goes onto summary cheques when its cooking place opts in and it is not a
            // lone child product: two or more products qualify, and so does a single product whose
            // ParentProduct is null or empty. This query is lazy and is evaluated again each time
            // it is enumerated.
            var summaryChequeMixGroups = mixGroups
                .Where(mixGroup => mixGroup.CookingPlace.IncludeInSummaryServiceCheque
                                   && (mixGroup.Products.AtLeast(2)
                                       || string.IsNullOrEmpty(mixGroup.Products.Single().ParentProduct)))
                .Distinct();

            // Summary sections are read from the current group configuration only when at least
            // one mix group qualifies, and deleted sections are left out.
            var cookingPlaces = summaryChequeMixGroups.Any()
                ? ServiceFactory.Instance.Config.Group.Current.RestaurantSections.Where(
                    s => !s.Deleted && s.ShouldPrintSummaryServiceCheque())
                : EmptySectionList;

            // Mix groups whose own cooking place prints summary cheques are left out of per-place
            // grouping. For a service cheque only places that print before cooking are kept; this
            // filter is not applied to the summary sections appended by Concat.
            var chequesData = mixGroups.Where(mixGroup => !mixGroup.CookingPlace.ShouldPrintSummaryServiceCheque())
                .GroupBy(mixGroup => mixGroup.CookingPlace)
                .Where(group => !isServiceCheque || group.Key.IsPrintBeforeCooking())
                .Select(group => new {CookingPlace = group.Key, MixGroups = group.AsEnumerable()})
                .Concat(cookingPlaces.Select(section => new {CookingPlace = section, MixGroups = summaryChequeMixGroups}))
                .Do(cookingPlaceWithMixGroups => cookingPlaceWithMixGroups.MixGroups.ForEach(mixGroup =>
                {
                    // A summary mix group is shared by every summary section, so it is updated
                    // once for each section it is printed under, as well as for its own cooking
                    // place when that place is grouped above.
                    mixGroup.Update(cookingPlaceWithMixGroups.CookingPlace, printBarCode);
                }))
                .SelectMany(cookingPlaceWithMixGroups => SplitByCheque(cookingPlaceWithMixGroups.CookingPlace, cookingPlaceWithMixGroups.MixGroups, printerCounter), (cookingPlaceWithMixGroups, chequeData) => chequeData);

            // The optional transformation is applied to every produced cheque after splitting, so
            // it sees the final per-cheque data.
            if (additionalChequeDataTransformation != null)
                chequesData = chequesData.Select(additionalChequeDataTransformation);
            return chequesData;
        }

        /// <summary>
        /// Mix groups at a section that separates dishes, and is not a summary section, yield one
        /// cheque each in course order; mix groups at courses 2, 1 and 1 give three cheques with
        /// the course-1 groups first and three counter increments. Otherwise all groups share one
        /// cheque and one increment.
        /// </summary>
        private static IEnumerable<KitchenChequeData> SplitByCheque([NotNull] IRestaurantSection cookingPlace,
            [NotNull] IEnumerable<IKitchenChequeMixGroup> mixGroups, IPrinterCounter printerCounter)
        {
            if (cookingPlace.SeparateDishesWhenPrinting && !cookingPlace.ShouldPrintSummaryServiceCheque())
                foreach (var mixGroup in mixGroups.OrderBy(mixGroup => mixGroup.Course))
                    yield return new KitchenChequeData(cookingPlace, printerCounter.IncrementFor(cookingPlace),
                        mixGroup.AsSequence());
            else
                yield return new KitchenChequeData(cookingPlace, printerCounter.IncrementFor(cookingPlace), mixGroups);
        }

        internal bool IsEmpty => chequesData.Count == 0;

        [NotNull]
        internal IBaseOrder Order
        {
            get
            {
                VerifyNotEmpty();
                return order;
            }
        }

        [NotNull]
        internal ChequeCommonData ChequeCommonData
        {
            get
            {
                VerifyNotEmpty();
                return chequeCommonData;
            }
        }

        [NotNull]
        internal IEnumerable<KitchenChequeData> Cheques
        {
            get
            {
                VerifyNotEmpty();
                return chequesData;
            }
        }

        /// <summary>
        /// Order, ChequeCommonData and Cheques all call this, so reading any of them on an empty
        /// instance throws InvalidOperationException.
        /// </summary>
        private void VerifyNotEmpty()
        {
            if (IsEmpty) throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Holds one printable XML document together with the restaurant section it targets and whether
    /// it should also be saved to a file.
    /// </summary>
    public sealed class PrintItem
    {
        public PrintItem([NotNull] Brarovo.Framework.Common.Print.Tags.Xml.Doc document,
            [NotNull] IRestaurantSection section, bool saveToFile = false)
        {
            if (document == null) throw new ArgumentNullException("document");
            if (section == null) throw new ArgumentNullException("section");

            // The framework tag document becomes the content of a new XDocument, so DocumentRoot
            // is taken from that new document.
            this.document = new System.Xml.Linq.XDocument(document);
            RestaurantSection = section;
            SaveToFile = saveToFile;
        }

        public PrintItem([NotNull] System.Xml.Linq.XDocument document, [NotNull] IRestaurantSection section,
            bool saveToFile = false)
        {
            if (document == null) throw new ArgumentNullException("document");
            if (section == null) throw new ArgumentNullException("section");

            // The given XDocument is stored by reference, so later changes to it by the caller
            // show up through DocumentRoot.
            this.document = document;
            RestaurantSection = section;
            SaveToFile = saveToFile;
        }

        /// <summary>
        /// Null when the document has no root element.
        /// </summary>
        public System.Xml.Linq.XElement DocumentRoot => document.Root;

        public IRestaurantSection RestaurantSection { get; }

        public bool SaveToFile { get; }

        private readonly System.Xml.Linq.XDocument document;
    }
}
