/*
 * Builds the set of kitchen cheques for one order from its mix groups. Groups are assigned to
 * cooking places, either their own place or every place that prints a summary service cheque, and
 * each mix group is updated with the place it is printed for. Each place then gets one cheque or
 * one cheque per group, each taking the next printer counter value. An optional transformation
 * runs on each cheque. Order, common data and the cheques can be read only when at least one
 * cheque was built; otherwise they throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using IxteMex.Model;
using IxteMex.Views.Cheques.Xslt;
using Brarovo.CashServer.Cheques;

namespace IxteMex.Views.Cheques
{
    internal sealed class KitchenChequesData
    {
        private static readonly IEnumerable<IRestaurantSection> EmptySectionList = new IRestaurantSection[] { };
        /// <summary>
        /// A shared empty list is used when there are no mix groups, so nothing is built and
        /// IsEmpty is true.
        /// </summary>
        private static readonly List<KitchenChequeData> EmptyKitchenChequesData = new List<KitchenChequeData>(0);

        private readonly IBaseOrder order;
        private readonly ChequeCommonData chequeCommonData;
        private readonly List<KitchenChequeData> chequesData;

        internal KitchenChequesData(
            ChequeCommonData chequeCommonData,
            IBaseOrder order,
            IEnumerable<IKitchenChequeMixGroup> mixGroups,
            bool printBarCode,
            bool isServiceCheque,
            IPrinterCounter printerCounter,
            Func<KitchenChequeData, KitchenChequeData> additionalChequeDataTransformation = null)
        {
            if (chequeCommonData == null)
                throw new ArgumentNullException("chequeCommonData");
            if (order == null)
                throw new ArgumentNullException("order");
            if (mixGroups == null)
                throw new ArgumentNullException("mixGroups");

            this.order = order;
            this.chequeCommonData = chequeCommonData;

            var chequeMixGroups = mixGroups.ToList();
            chequesData = chequeMixGroups.Count == 0
                ? EmptyKitchenChequesData
                : CreateChequesData(chequeMixGroups, printBarCode, isServiceCheque, additionalChequeDataTransformation, printerCounter).ToList();
        }

        private static IEnumerable<KitchenChequeData> CreateChequesData(ICollection<IKitchenChequeMixGroup> mixGroups, bool printBarCode, bool isServiceCheque, Func<KitchenChequeData, KitchenChequeData> additionalChequeDataTransformation, IPrinterCounter printerCounter)
        {
            // A group qualifies for the summary cheque only if its place allows it and it has two
            // or more products or a single product with no parent product.
            var summaryChequeMixGroups = (
                from mixGroup in mixGroups
                where mixGroup.CookingPlace.IncludeInSummaryServiceCheque && (mixGroup.Products.AtLeast(2) || String.IsNullOrEmpty(mixGroup.Products.Single().ParentProduct))
                select mixGroup
            ).Distinct();
            // Summary places come from every group section model and are looked up only when at
            // least one group qualifies.
            var separateSummaryServiceChequeCookingPlaces = summaryChequeMixGroups.Any()
                ? from section in ModelFactoryBase.Instance.GetGroupSectionModels().Select(s => s.RestaurantSection)
                  where section.ShouldPrintSummaryServiceCheque()
                  select section
                : EmptySectionList;

            // Groups whose own place prints a summary cheque get no cheque there; they can reach
            // print only through the summary places. For a service cheque, places that do not
            // print before cooking are dropped. Each summary place receives all summary groups.
            var chequesData =
                from cookingPlaceMixGroups in
                    (from mixGroup in mixGroups.Where(mixGroup => !mixGroup.CookingPlace.ShouldPrintSummaryServiceCheque())
                     group mixGroup by mixGroup.CookingPlace into cookingPlaceGroup
                     where !isServiceCheque || cookingPlaceGroup.Key.IsPrintBeforeCooking()
                     select new { CookingPlace = cookingPlaceGroup.Key, MixGroups = cookingPlaceGroup.AsEnumerable() })
                        .Concat(from section in separateSummaryServiceChequeCookingPlaces
                                select new { CookingPlace = section, MixGroups = summaryChequeMixGroups })
                        .Do(cookingPlaceWithMixGroups =>
                            cookingPlaceWithMixGroups.MixGroups.ForEach(mixGroup =>
                                mixGroup.Update(cookingPlaceWithMixGroups.CookingPlace, printBarCode)))
                from chequeData in SplitByCheque(cookingPlaceMixGroups.CookingPlace, cookingPlaceMixGroups.MixGroups, printerCounter)
                select chequeData;
            return additionalChequeDataTransformation != null
                ? chequesData.Select(additionalChequeDataTransformation)
                : chequesData;
        }

        private static IEnumerable<KitchenChequeData> SplitByCheque(IRestaurantSection cookingPlace, IEnumerable<IKitchenChequeMixGroup> mixGroups, IPrinterCounter printerCounter)
        {
            // A summary place never splits; otherwise groups in courses 2, 1 and 3 give three
            // cheques in course order 1, 2, 3.
            if (cookingPlace.SeparateDishesWhenPrinting && !cookingPlace.ShouldPrintSummaryServiceCheque())
                foreach (var mixGroup in mixGroups.OrderBy(mixGroup => mixGroup.Course))
                    yield return new KitchenChequeData(cookingPlace, printerCounter.IncrementFor(cookingPlace), mixGroup.AsSequence());
            else
                yield return new KitchenChequeData(cookingPlace, printerCounter.IncrementFor(cookingPlace), mixGroups);
        }

        internal bool IsEmpty => chequesData.Count == 0;

        internal IBaseOrder Order
        {
            get
            {
                VerifyNotEmpty();
                return order;
            }
        }

        internal ChequeCommonData ChequeCommonData
        {
            get
            {
                VerifyNotEmpty();
                return chequeCommonData;
            }
        }

        internal IEnumerable<KitchenChequeData> Cheques
        {
            get
            {
                VerifyNotEmpty();
                return chequesData;
            }
        }

        /// <summary>
        /// Guards the accessors, so a caller must check IsEmpty before reading them.
        /// </summary>
        private void VerifyNotEmpty()
        {
            if (IsEmpty)
                throw new InvalidOperationException();
        }
    }
}
