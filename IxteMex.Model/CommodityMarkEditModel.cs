/*
 * Holds the state of a dialog for scanning, entering or removing commodity marks. The item can
 * come from an order entry, a correction cheque item or a returned product, and each source has
 * its own constructor. The first two constructors use licence regional features and the default
 * cash register to decide whether a packaging container and amount can be set, whether single-scan
 * mode applies and which mark count limits hold. When packaging is settable they preset a
 * container and amount and compute the add/remove flags once. StartTracking then hands those flags
 * to the static Tracker, which recomputes them whenever PackagingAmount or SelectedContainer
 * changes. A new SelectedContainer also lowers PackagingAmount to that container's amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Ui.Log;
using Brarovo.Data;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.ObjectPaths.Meta;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Printing;
using IxteMex.Common.Utils.Extensions;
using Brarovo.Framework;

namespace IxteMex.Model
{
    /// <summary>
    /// Model of dialog where operation enter CommmodityMark place
    /// </summary>
   internal sealed class CommodityMarkEditModel : DisposableModelBase<CommodityMarkEditModel>, ICommodityMarkEditModel
   {
        /// <summary>
        /// Collected codes; ResetScannedMarks empties this list together with CommodityMarkInfo.
        /// </summary>
        public List<string> Codes { get; } = new List<string>();

      public IDishOrderEntry DishOrderEntry { get; }
      public IProductOrderItem ParentOrderItem { get; }
      public IBaseOrder Order { get; }

      /// <summary>
      /// Built in the static constructor rather than inline, so the property keys it refers to are
      /// already registered when AddDependency runs.
      /// </summary>
      private static readonly DependenciesTracker<CommodityMarkEditModel> Tracker;
      /// <summary>Selected container.</summary>
      public static readonly DependencyProperty SelectedContainerProperty = Register<IContainer>(o => o.SelectedContainer, SelectedContainerChanged_UpdateCache);

        /// <summary>Packaging amount.</summary>
        public static readonly DependencyProperty PackagingAmountProperty = Register<int?>(o => o.PackagingAmount);

        public static readonly DependencyProperty MarkConfirmTextProperty = Register<string>(o => o.MarkConfirmText);
        
        public static readonly DependencyProperty MarkConfirmMessageTypeProperty = Register<MessageType>(o => o.MarkConfirmMessageType);

        /// <summary>
        /// Registered with an explicit default of false, so the progress bar starts hidden.
        /// </summary>
        public static readonly DependencyProperty ProgressBarVisibleProperty = Register<bool>(o => o.ProgressBarVisible, false);

        #region Property CanAddPackagingAmount
        /// <summary>
        /// Read-only outside the class: the constructors set it once, and after StartTracking the
        /// Tracker keeps it in step with PackagingAmount and SelectedContainer.
        /// </summary>
        private static readonly DependencyPropertyKey CanAddPackagingAmountPropertyKey =
            RegisterReadOnly<bool>(o => o.CanAddPackagingAmount);
        public static readonly DependencyProperty CanAddPackagingAmountProperty = CanAddPackagingAmountPropertyKey.DependencyProperty;
        public bool CanAddPackagingAmount
        {
            get { return (bool)GetValue(CanAddPackagingAmountProperty); }
            private set { SetValue(CanAddPackagingAmountPropertyKey, value); }
        }
        #endregion

        #region Property CanRemovePackagingAmount
        /// <summary>
        /// Maintained like CanAddPackagingAmount, but from CalculateCanRemovePackagingAmount.
        /// </summary>
        private static readonly DependencyPropertyKey CanRemovePackagingAmountPropertyKey =
            RegisterReadOnly<bool>(o => o.CanRemovePackagingAmount);
        public static readonly DependencyProperty CanRemovePackagingAmountProperty = CanRemovePackagingAmountPropertyKey.DependencyProperty;
        public bool CanRemovePackagingAmount
        {
            get { return (bool)GetValue(CanRemovePackagingAmountProperty); }
            private set { SetValue(CanRemovePackagingAmountPropertyKey, value); }
        }
        #endregion

        public static readonly DependencyProperty CanSetPackagingAmountProperty = Register<bool>(o => o.CanSetPackagingAmount);
        public bool CanSetPackagingAmount
        {
            get { return (bool)GetValue(CanSetPackagingAmountProperty); }
            set { SetValue(CanSetPackagingAmountProperty, value); }
        }

        #region Property CanEditPackagingAmount
        public static readonly DependencyProperty CanEditPackagingAmountProperty = Register<bool>(o => o.CanEditPackagingAmount);
        public bool CanEditPackagingAmount
        {
            get { return (bool)GetValue(CanEditPackagingAmountProperty); }
            set { SetValue(CanEditPackagingAmountProperty, value); }
        }
        #endregion

        #region Property Containers
        public IReadOnlyCollection<IContainer> Containers { get; }

        /// <summary>
        /// Lowers PackagingAmount when it exceeds the new container's amount. Example: container
        /// amount 6 and packaging amount 10 give packaging amount 6. If either value is null,
        /// nothing changes. The int cast truncates, so a container amount of 2.5 would give 2.
        /// Setting PackagingAmount here makes the Tracker recompute both add/remove flags.
        /// </summary>
        private void OnSelectedContainerChanged()
        {
            var containerAmount = SelectedContainer?.Amount;
            var packagingAmount = (decimal?)PackagingAmount;

            if (containerAmount < packagingAmount && containerAmount.HasValue && packagingAmount.HasValue)
            {
                // updating Packaging amount according to new Container's amount        
                PackagingAmount = (int)SelectedContainer.Amount;
            }
        }

        /// <summary>Calculate CanAddPackagingAmount.</summary>
        private bool CalculateCanAddPackagingAmount()
        {
            // True only when a container is selected and the packaging amount is a value below its
            // amount. Example: 3 with container 5 is true, while 5 with 5 is false. A null amount
            // is false.
            if (SelectedContainer != null)
            {
                var packagingAmount = (decimal?)PackagingAmount;
                var amount = SelectedContainer.Amount;
                return packagingAmount < amount && packagingAmount.HasValue;
            }
            return false;
        }
        #endregion

        #region Property CanSave
        public static readonly DependencyProperty CanSaveProperty = Register<bool>(o => o.CanSave);
        public bool CanSave
        {
            get { return (bool)GetValue(CanSaveProperty); }
            set { SetValue(CanSaveProperty, value); }
        }
        #endregion

        #region Property CanScanAgain
        public static readonly DependencyProperty CanScanAgainProperty = Register<bool>(o => o.CanScanAgain);
        public bool CanScanAgain
        {
            get => (bool)GetValue(CanScanAgainProperty);
            set => SetValue(CanScanAgainProperty, value);
        }
        #endregion

        #region Property CanSetMarkManually

        public static readonly DependencyProperty CanSetMarkManuallyProperty = Register<bool>(o => o.CanSetMarkManually);

        public bool CanSetMarkManually
        {
            get => (bool)GetValue(CanSetMarkManuallyProperty);
            set => SetValue(CanSetMarkManuallyProperty, value);
        }

        #endregion

        #region Property IsRegionalFeaturePanelEnabled

        public static readonly DependencyProperty IsRegionalFeaturePanelEnabledProperty = Register<bool>(o => o.IsRegionalFeaturePanelEnabled);

        public bool IsRegionalFeaturePanelEnabled
        {
            get => (bool)GetValue(IsRegionalFeaturePanelEnabledProperty);
            set => SetValue(IsRegionalFeaturePanelEnabledProperty, value);
        }

        #endregion

        #region Property IsMarkProcessingProperty

        public static readonly DependencyProperty IsMarkProcessingProperty = Register<bool>(o => o.IsMarkProcessing);
        public bool IsMarkProcessing
        {
            get => (bool)GetValue(IsMarkProcessingProperty);
            set => SetValue(IsMarkProcessingProperty, value);
        }
        #endregion

        #region Property ScannedMarksCount
        public static readonly DependencyProperty ScannedMarksCountProperty = 
            Register<int>(o => o.ScannedMarksCount);
        public int ScannedMarksCount
        {
            get { return (int)GetValue(ScannedMarksCountProperty); }
            set { SetValue(ScannedMarksCountProperty, value); }
        }
        #endregion

        public bool ShowScannedMarksCount { get; }
        public bool IsScanMarkAgainVisible { get; }

        public static readonly DependencyProperty DishNameProperty = Register<string>(o => o.DishName);
        /// <summary>Dish name.</summary>
        public string DishName
        {
            get { return (string)GetValue(DishNameProperty); }
            set { SetValue(DishNameProperty, value); }
        }

        #region Property SelectedContainer
        /// <summary>Selected container.</summary>
        public IContainer SelectedContainer
        {
            get => (IContainer)GetValue(SelectedContainerProperty);
            set => SetValue(SelectedContainerProperty, value);
        }
        #endregion
        #region Property PackagingAmount
        /// <summary>Packaging amount.</summary>
        public int? PackagingAmount
        {
            get { return (int?) GetValue(PackagingAmountProperty); }
            set { SetValue(PackagingAmountProperty, value); }
        }
        /// <summary>Calculate CanRemovePackagingAmount.</summary>
        private bool CalculateCanRemovePackagingAmount()
        {
            // With a container selected, removal is allowed only above 1: amount 2 is true, while
            // 1 or null is false, since the lifted comparison with null is false.
            if (SelectedContainer != null)
            {
                return PackagingAmount > 1;
            }
            return false;
        }
        #endregion
        public bool CanSkipMarkScan { get; }

        public bool IsDeleteMark { get; }

        public IReadOnlyCollection<string> IntermediateMarkBarcodes { get; }

        public string MarkConfirmText
        {
            get { return (string) GetValue(MarkConfirmTextProperty); }
            set { SetValue(MarkConfirmTextProperty, value); }
        }

        public MessageType MarkConfirmMessageType
        {
            get { return (MessageType)GetValue(MarkConfirmMessageTypeProperty); }
            set { SetValue(MarkConfirmMessageTypeProperty, value); }
        }

        public bool ProgressBarVisible
        {
            get { return (bool)GetValue(ProgressBarVisibleProperty); }
            set { SetValue(ProgressBarVisibleProperty, value); }
        }

        public ICommodityMarkInfo CommodityMarkInfo { get; set; }

        public ICorrectionChequeItemModel CurrentCorrectionChequeItem { get; }
        public bool IsCorrectionCheque { get; }
        public bool IsSingleScanMode { get; }
        public int MinMarkCount { get; }
        public int MaxMarkCount { get; }
        public IReadOnlyList<ICorrectionChequeItemModel> CorrectionChequeItems { get; }

        /// <summary>
        /// Builds the model for an order entry. The only optional parameters are the scan mode and
        /// explicit mark count limits.
        /// </summary>
        public CommodityMarkEditModel(
            IBaseOrder order,
            IDishOrderEntry dishOrderEntry,
            IProductOrderItem parentOrderItem,
            bool canBeIgnored,
            bool isDeleteMark,
            IReadOnlyCollection<string> intermediateMarkBarcodes,
            bool isSingleScanMode = true,
            int minMarksCount = 0,
            int maxMarksCount = 0)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (dishOrderEntry == null) throw new ArgumentNullException(nameof(dishOrderEntry));
            // Modifier entries (IChoiceBindingEntry) need a product to attach their marks to, so a
            // missing parent is rejected here.
            if (dishOrderEntry is IChoiceBindingEntry && parentOrderItem == null)
            {
                throw new InvalidOperationException($"Cannot scan modifier {dishOrderEntry.ToLogString()} without a product");
            }
            this.Order = order;
            this.DishOrderEntry = dishOrderEntry;
            this.DishName = dishOrderEntry.Dish.Name;
            // A product entry is its own parent; any other entry uses the parent passed in.
            this.ParentOrderItem = dishOrderEntry as IProductOrderItem ?? parentOrderItem;
            this.CanSkipMarkScan = canBeIgnored;
            IsDeleteMark = isDeleteMark;
            // Total codes across all of the entry's code lists, for example lists of 2 and 3 give
            // 5; null Codes counts as 0.
            int NumberOfCodesScanned = dishOrderEntry.Codes?.Sum(codeList => codeList.Count) ?? 0;
            // Single-scan mode starts from zero, while multi-scan mode continues from the codes
            // already on the entry; deleting a mark always resets to zero just below.
            ScannedMarksCount = isSingleScanMode ? 0 : NumberOfCodesScanned;
            if (isDeleteMark)
            {
                ScannedMarksCount = 0;
            }
            CanSave = false;
            CanEditPackagingAmount = !IsDeleteMark;
            IntermediateMarkBarcodes = intermediateMarkBarcodes;
            IsCorrectionCheque = false;
            Containers = DishOrderEntry.Dish.Containers;
            var enforceBelarusFiscalizationIsActive = Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_BELARUS_FISCALIZATION);
            var enforceUkraineFiscalizationIsActive = Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_UKRAINE_FISCALIZATION);
            // With either regional enforcement active, no limits are computed and MinMarkCount and
            // MaxMarkCount stay at 0.
            if (!enforceUkraineFiscalizationIsActive && !enforceBelarusFiscalizationIsActive)
            {
                (MinMarkCount, MaxMarkCount) = CalculateMarkCountLimits(dishOrderEntry, isDeleteMark, minMarksCount, NumberOfCodesScanned, maxMarksCount);
            }
            // Packaging needs no regional enforcement, at least one container and a default cash
            // register reporting IsOfdVersion12OrHigher; a null register fails the property
            // pattern.
            CanSetPackagingAmount = !enforceUkraineFiscalizationIsActive && !enforceBelarusFiscalizationIsActive && Containers.Any() && Services.LocalDevices.DefaultCashRegister is {IsOfdVersion12OrHigher: true};
            // The counter is shown only without packaging, and then for multi-scan mode or, under
            // Belarus enforcement, for adding marks in single-scan mode.
            ShowScannedMarksCount = !CanSetPackagingAmount && (!isSingleScanMode || (!isDeleteMark && enforceBelarusFiscalizationIsActive));
            IsScanMarkAgainVisible = !enforceBelarusFiscalizationIsActive;
            CanSetMarkManually = enforceUkraineFiscalizationIsActive;
            IsRegionalFeaturePanelEnabled = enforceUkraineFiscalizationIsActive;
            // Packaging forces single-scan mode whatever was requested.
            if (CanSetPackagingAmount)
            {
                IsSingleScanMode = true;
                if (IsDeleteMark)
                {
                    // Deleting restores the container and amount from the entry's existing mark;
                    // both become null if the entry has no mark.
                    SelectedContainer = DishOrderEntry.CommodityMark?.Container;
                    PackagingAmount = DishOrderEntry.CommodityMark?.FractionalAmount;
                }
                else
                {
                    if (DishOrderEntry is IProductOrderItem orderItem)
                    {
                        // A SelectedContainerIndex of -1 means no container is fixed; otherwise
                        // the index selects from FixedContainers.
                        SelectedContainer = orderItem.SelectedContainerIndex == -1 ? null : orderItem.FixedContainers[orderItem.SelectedContainerIndex];
                    }

                    if (SelectedContainer == null)
                    {
                        // Falls back to the dish's first container, which exists because
                        // CanSetPackagingAmount required Containers.Any().
                        SelectedContainer = DishOrderEntry.Dish.Containers.FirstOrDefault();
                    }
                    // The entry amount is truncated to a whole packaging amount, for example 3.7
                    // becomes 3.
                    PackagingAmount = (int)DishOrderEntry.Amount;
                }
                
                // Computed directly because tracking has not started yet, so the Tracker has not
                // yet updated these flags.
                CanAddPackagingAmount = CalculateCanAddPackagingAmount();
                CanRemovePackagingAmount = CalculateCanRemovePackagingAmount();
            }
            else
            {
                IsSingleScanMode = isSingleScanMode;
            }
            // Must run last, after all initial values are in place; from here on the Tracker
            // recomputes the dependent flags.
            StartTracking(Tracker);
        }

        /// <summary>
        /// Chooses mark count limits in priority order. Explicit limits win if either is positive,
        /// so (0, 3) stays (0, 3). Deleting allows from 0 up to the codes already scanned. A
        /// modifier takes its simple binding's bounds before its child binding's, and anything else
        /// gets (0, 0).
        /// </summary>
        private static (int minimalCount, int maximalCount) CalculateMarkCountLimits(
            IDishOrderEntry dishOrderEntry,
            bool isDeleteMark,
            int minMarksCount,
            int totalMarksCount,
            int maxMarksCount = 0)
        {
            if (minMarksCount > 0 || maxMarksCount > 0)
                return (minMarksCount, maxMarksCount);

            if (isDeleteMark)
                return (0, totalMarksCount);

            switch (dishOrderEntry)
            {
                case IChoiceBindingEntry choiceBindingEntry:
                    return choiceBindingEntry switch
                    {
                        {SimpleChoiceBinding: { } simpleBinding} => (simpleBinding.MinimumAmount, simpleBinding.MaximumAmount),
                        {ChildChoiceBinding: { } childBinding} => (childBinding.MinimumAmount, childBinding.MaximumAmount),
                        _ => (0, 0)
                    };
                default:
                    return (0, 0);
            }
        }

        /// <summary>
        /// Builds the model for a correction cheque item; the mark count limits are used as passed,
        /// with no regional feature check.
        /// </summary>
        public CommodityMarkEditModel(
            ICorrectionChequeItemModel itemModel,
            IReadOnlyList<ICorrectionChequeItemModel> correctionChequeItems,
            bool isDeleteMark = false,
            int minMarksCount = 0,
            int maxMarksCount = 0)
        {
            if (itemModel == null)
            {
                throw new ArgumentNullException(nameof(itemModel));
            }

            CurrentCorrectionChequeItem = itemModel;
            // Skipping is allowed only when adding, and only if the product's nomenclature code
            // allows it; a null code means no skip.
            CanSkipMarkScan = !isDeleteMark && itemModel.Product.BaseProduct.OuterEconomicActivityNomenclatureCode?.AllowSkipMarkScan == true;
            IsDeleteMark = isDeleteMark;
            MinMarkCount = minMarksCount;
            MaxMarkCount = maxMarksCount;
            CanSave = false;
            CanEditPackagingAmount = !isDeleteMark;
            IsCorrectionCheque = true;
            Containers = itemModel.Product.BaseProduct.Containers;
            CanSetMarkManually = false;
            IsRegionalFeaturePanelEnabled = false;

            var isMultiqtyActive = Services.License.IsMultiQtyMarksActive;
            // Products with containers or sold by balance cannot use multi-quantity marks.
            var isCantSetMultiqtyCorrectionOffProduct = Containers.Any() || itemModel.Product.BaseProduct.UseBalanceForSell;
            // Deleting in multi-quantity mode continues across several scans only when more than
            // one mark is required.
            var isDeleteMarkMultiqtyNextHandling = isDeleteMark && isMultiqtyActive && !isCantSetMultiqtyCorrectionOffProduct && minMarksCount > 1;

            // Example: multi-quantity active, no containers, no balance selling, deleting with
            // minMarksCount 3 gives multi-scan mode; the same with minMarksCount 1 gives
            // single-scan mode.
            IsSingleScanMode = isCantSetMultiqtyCorrectionOffProduct
                               || (isDeleteMark && !isDeleteMarkMultiqtyNextHandling)
                               || !isMultiqtyActive;

            // When adding, counting starts from the item's existing codes (null counts as 0); when
            // deleting, it starts from 0.
            ScannedMarksCount = !isDeleteMark ? itemModel.Codes?.Count ?? 0 : 0;
            ShowScannedMarksCount = !isCantSetMultiqtyCorrectionOffProduct
                                        && isMultiqtyActive
                                        && (!isDeleteMark || isDeleteMarkMultiqtyNextHandling);
            IsScanMarkAgainVisible = true;
            DishName = itemModel.Product.BaseProduct.Name;

            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            // Unlike the order-entry constructor, this check ignores regional enforcement.
            CanSetPackagingAmount = itemModel.Product.BaseProduct.Containers.Any() && cashRegister is {IsOfdVersion12OrHigher: true};
            if (CanSetPackagingAmount)
            {
                IsSingleScanMode = true;
                // Packaging overrides the multi-quantity choices made above: single scan, with no
                // counter shown.
                ShowScannedMarksCount = false;
                if (IsDeleteMark)
                {
                    SelectedContainer = itemModel.CommodityMark?.Container;
                    PackagingAmount = itemModel.CommodityMark?.FractionalAmount;
                }
                else
                {
                    // Always the product's first container; correction items have no fixed
                    // container index.
                    SelectedContainer = itemModel.Product.BaseProduct.Containers.FirstOrDefault();
                    PackagingAmount = (int)itemModel.Amount;
                }
                CanAddPackagingAmount = CalculateCanAddPackagingAmount();
                CanRemovePackagingAmount = CalculateCanRemovePackagingAmount();
            }

            CorrectionChequeItems = correctionChequeItems;

            StartTracking(Tracker);
        }

        /// <summary>
        /// Сброс отсканированных марок и кодов упаковок
        /// </summary>
        public void ResetScannedMarks()
        {
            // The count is rebuilt from DishOrderEntry's code lists when adding. For models built
            // from a correction item or a returned product DishOrderEntry is null, so the count
            // becomes 0.
            Codes.Clear();
            ScannedMarksCount = !IsDeleteMark ? DishOrderEntry?.Codes?.Sum(codeList => codeList.Count) ?? 0 : 0;
            CommodityMarkInfo = null;
        }


        #region IReturnQuantity
        /// <summary>
        /// Builds the model for a returned product: marks may be skipped or typed in, packaging
        /// cannot be edited and no mark count limits are set; returnProduct is dereferenced at
        /// once, so it must not be null.
        /// </summary>
        public CommodityMarkEditModel(IClosedOrderBaseModel order, IProduct returnProduct)
        {
            DishName = returnProduct.Name;
            Containers = returnProduct.Containers;
            // The regional panel follows only the Ukraine enforcement feature here.
            IsRegionalFeaturePanelEnabled = Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_UKRAINE_FISCALIZATION);
            IsDeleteMark = false;
            IsCorrectionCheque = false;
            CanEditPackagingAmount = false;
            CanSave = false;
            CanScanAgain = false;
            CanSkipMarkScan = true;
            CanSetMarkManually = true;
            IsScanMarkAgainVisible = true;
            StartTracking(Tracker);
        }
        #endregion

        /// <summary>
        /// Both dependencies list PackagingAmountProperty and SelectedContainerProperty as sources,
        /// so a change to either recomputes CanAddPackagingAmount and CanRemovePackagingAmount on
        /// tracked instances.
        /// </summary>
        static CommodityMarkEditModel()
        {   
            Tracker = new DependenciesTracker<CommodityMarkEditModel>()
                .AddDependency(
                    CanAddPackagingAmountPropertyKey,
                    o => o.CalculateCanAddPackagingAmount(),
                    PackagingAmountProperty,
                    SelectedContainerProperty)
                .AddDependency(
                    CanRemovePackagingAmountPropertyKey,
                    o => o.CalculateCanRemovePackagingAmount(),
                    PackagingAmountProperty,
                    SelectedContainerProperty);
        }

        /// <summary>
        /// The static callback that the registration requires; it forwards to the instance handler.
        /// </summary>
        private static void SelectedContainerChanged_UpdateCache(CommodityMarkEditModel self, DpChangedEventArgs<IContainer> e)
        {
            self.OnSelectedContainerChanged();
        }
   }
}
