/*
 * Model for composing a correction cheque on a cash register, holding its items, five payment sums
 * by kind, document details and derived flags that say whether it is ready. The static constructor
 * registers rules with one shared tracker, so read-only properties such as FullSum and IsValid are
 * recomputed whenever a tracked source path changes. The instance constructor joins that tracker
 * after building a filtered product region. Each payment sum is a dependency property mirrored
 * into a private field by a change callback, so getters skip GetValue. GetPaymentsInfo and
 * GetItemsInfo turn the entered data into summary text.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Common;
using static Brarovo.Data.ChequeSale;
using Brarovo.Framework;
using IxteMex.Common.App.ModelFactory;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Model.Products.Menus.ProductTreeFilters;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.Utils;

namespace IxteMex.Model.Hardware.CashRegisters {
	internal sealed class CorrectionChequeModel
		: DisposableModelBase<CorrectionChequeModel>, ICorrectionChequeModel {
		/// <summary>
		/// Shared by every instance; its rules are added once in the static constructor and each
		/// instance joins through StartTracking.
		/// </summary>
		private static readonly DependenciesTracker<CorrectionChequeModel> Tracker = new DependenciesTracker<CorrectionChequeModel>();
		public static readonly DependencyProperty SelectedItemProperty = Register<ICorrectionChequeItemModel>(o => o.SelectedItem);

		public ICashRegister CashRegister { get; }
		public IDynamicRegionModel DynamicRegion { get; }

		/// <summary>
		/// These plain properties raise no change notifications and take part in no validity rule.
		/// </summary>
		public Guid OrderId { get; set; }
		public int OrderNumber { get; set; }
		public string FiscalNumber { get; set; }
		/// <summary>
		/// Computed on each read and not tracked itself; IsPaymentsSumValid instead depends on the
		/// five sum properties directly.
		/// </summary>
		public decimal PaymentsSum => CashSum + ElectronicSum + PrepaySum + CreditSum + ConsiderationSum;

		/// <summary>
		/// FullSum and IsValid follow paths into this collection (Amount, Price, TaxCategory) to
		/// recompute when items change.
		/// </summary>
		public ObservableCollection<ICorrectionChequeItemModel> Items { get; } = new ObservableCollection<ICorrectionChequeItemModel>();

		public CorrectionChequeModel([NotNull] ICashRegister cashRegister) {
			if (cashRegister == null) {
				throw new ArgumentNullException(nameof(cashRegister));
			}
			CashRegister = cashRegister;
			// The region is created with the correction-cheque product filter and a price
			// provider, and passed through the base class's AddDisposable before being stored.
			DynamicRegion = AddDisposable(ModelFactory.GetDynamicRegion(CorrectionChequeProductTreeFilter.Instance, ModelFactory.GetProductPriceProvider()));

			// From here on the tracker sets this instance's read-only properties from the rules
			// registered in the static constructor.
			StartTracking(Tracker);
		}

		/// <summary>
		/// Appends a "label: amount; " pair for each strictly positive sum in a fixed order; zero
		/// or negative sums are skipped, so all-zero sums give an empty string. CreditSum is
		/// labelled with the postpay resource.
		/// </summary>
		public string GetPaymentsInfo() {
			var info = new System.Text.StringBuilder();
			if (CashSum > 0) {
				info.AppendFormat("{0}: {1}; ", IxteMex.Localization.Resources.CashPageLocalResources.CorrectionChequeCashSum, CurrencyHelper.MoneyToString(CashSum));
			}
			if (ElectronicSum > 0) {
				info.AppendFormat("{0}: {1}; ", IxteMex.Localization.Resources.CashPageLocalResources.CorrectionChequeElectronicSum, CurrencyHelper.MoneyToString(ElectronicSum));
			}
			if (PrepaySum > 0) {
				info.AppendFormat("{0}: {1}; ", IxteMex.Localization.Resources.CashPageLocalResources.CorrectionChequePrepaySum, CurrencyHelper.MoneyToString(PrepaySum));
			}
			if (CreditSum > 0) {
				info.AppendFormat("{0}: {1}; ", IxteMex.Localization.Resources.CashPageLocalResources.CorrectionChequePostpaySum, CurrencyHelper.MoneyToString(CreditSum));
			}
			if (ConsiderationSum > 0) {
				info.AppendFormat("{0}: {1}; ", IxteMex.Localization.Resources.CashPageLocalResources.CorrectionChequeConsiderationSum, CurrencyHelper.MoneyToString(ConsiderationSum));
			}

			return info.ToString();
		}

		/// <summary>
		/// Lists each item's product name and amount in one linear text; null is passed in place of
		/// the middle argument for every item.
		/// </summary>
		public string GetItemsInfo() {
			var builder = ProductListStringViewBuilder.CreateLinear();
			foreach (var item in Items) {
				builder.AddProduct(item.Product.Name, null, item.Amount);
			}
			return builder.GetResult();
		}

		/// <summary>
		/// Valid when payments do not exceed the full sum and both share the same whole part.
		/// Example: full 100.50 with payments 100.00 passes; payments 99.99 fail (100 vs 99 after
		/// truncation); payments 100.60 fail for exceeding it.
		/// </summary>
		private bool CalcIsPaymentsSumValid() {
			var paySum = PaymentsSum;
			var fullSum = FullSum;
			if (fullSum < paySum) {
				return false;
			}
			if (Math.Truncate(fullSum) != Math.Truncate(paySum)) {
				return false;
			}
			return true;
		}

		private bool CalcIsDocumentNumberValid() {
			// A document number is optional only when the correction is of the operator's own
			// initiative, which is also the default reason, so a fresh model passes this check with an empty number.
			return !string.IsNullOrEmpty(DocumentNumber) || CorrectionReason == CorrectionReason.OwnInitiative;
		}

		#region Dependency Properties

		#region SelectedItem Property
		/// <summary>
		/// Changing the selection, or the selected item's Amount, recomputes CanAddOne and
		/// CanRemoveOne through selectedItemPath.
		/// </summary>
		public ICorrectionChequeItemModel SelectedItem {
			get => (ICorrectionChequeItemModel)GetValue(SelectedItemProperty);
			set => SetValue(SelectedItemProperty, value);
		}
		#endregion

		#region CanAddOne Property
		/// <summary>
		/// The key is private, so only this class (through the tracker) can write the value;
		/// outside code sees the read-only CanAddOneProperty.
		/// </summary>
		private static readonly DependencyPropertyKey CanAddOnePropertyKey = RegisterReadOnly<bool>(o => o.CanAddOne);
		public static readonly DependencyProperty CanAddOneProperty = CanAddOnePropertyKey.DependencyProperty;

		public bool CanAddOne => (bool)GetValue(CanAddOneProperty);
		#endregion

		#region CanRemoveOne Property
		private static readonly DependencyPropertyKey CanRemoveOnePropertyKey = RegisterReadOnly<bool>(o => o.CanRemoveOne);
		public static readonly DependencyProperty CanRemoveOneProperty = CanRemoveOnePropertyKey.DependencyProperty;

		public bool CanRemoveOne => (bool)GetValue(CanRemoveOneProperty);
		#endregion

		#region FullSum Property
		private static readonly DependencyPropertyKey FullSumPropertyKey = RegisterReadOnly<decimal>(o => o.FullSum);
		public static readonly DependencyProperty FullSumProperty = FullSumPropertyKey.DependencyProperty;

		/// <summary>
		/// Holds the sum of rounded item lines computed by the tracker, not PaymentsSum.
		/// </summary>
		public decimal FullSum => (decimal)GetValue(FullSumProperty);
		#endregion

		#region IsPaymentsSumValid Property
		private static readonly DependencyPropertyKey IsPaymentsSumValidPropertyKey = RegisterReadOnly<bool>(o => o.IsPaymentsSumValid);
		public static readonly DependencyProperty IsPaymentsSumValidProperty = IsPaymentsSumValidPropertyKey.DependencyProperty;

		/// <summary>
		/// Read by the IsValid rule as a tracked value rather than recalculated there.
		/// </summary>
		public bool IsPaymentsSumValid => (bool)GetValue(IsPaymentsSumValidProperty);
		#endregion

		#region IsValid Property
		private static readonly DependencyPropertyKey IsValidPropertyKey = RegisterReadOnly<bool>(o => o.IsValid);
		public static readonly DependencyProperty IsValidProperty = IsValidPropertyKey.DependencyProperty;

		public bool IsValid => (bool)GetValue(IsValidProperty);
		#endregion

		#region IsDocumentNumberValid Property
		private static readonly DependencyPropertyKey IsDocumentNumberValidPropertyKey = RegisterReadOnly<bool>(o => o.IsDocumentNumberValid);
		public static readonly DependencyProperty IsDocumentNumberValidProperty = IsDocumentNumberValidPropertyKey.DependencyProperty;

		public bool IsDocumentNumberValid => (bool)GetValue(IsDocumentNumberValidProperty);
		#endregion

		#region DocumentType Property
		/// <summary>
		/// A new cheque starts as a sale document unless changed.
		/// </summary>
		public static readonly DependencyProperty DocumentTypeProperty = Register<FfdDocumentType>(o => o.DocumentType, FfdDocumentType.Sale);

		public FfdDocumentType DocumentType {
			get => (FfdDocumentType)GetValue(DocumentTypeProperty);
			set => SetValue(DocumentTypeProperty, value);
		}
		#endregion

		#region TransferType Property
		public static readonly DependencyProperty TransferTypeProperty = Register<ChequeTransferType>(o => o.TransferType, ChequeTransferType.Sale);

		public ChequeTransferType TransferType {
			get { return (ChequeTransferType)GetValue(TransferTypeProperty); }
			set { SetValue(TransferTypeProperty, value); }
		}
		#endregion

		#region CorrectionReason Property
		/// <summary>
		/// The default reason is OwnInitiative, which makes the document number optional.
		/// </summary>
		public static readonly DependencyProperty CorrectionReasonProperty = Register<CorrectionReason>(o => o.CorrectionReason, CorrectionReason.OwnInitiative);

		public CorrectionReason CorrectionReason {
			get => (CorrectionReason)GetValue(CorrectionReasonProperty);
			set => SetValue(CorrectionReasonProperty, value);
		}
		#endregion

		#region TaxSystemType Property
		/// <summary>
		/// No default is given, so the value starts at the enum's default.
		/// </summary>
		public static readonly DependencyProperty TaxSystemTypeProperty = Register<CorrectionChequeTaxSystemType>(o => o.TaxSystemType);
		public CorrectionChequeTaxSystemType TaxSystemType {
			get => (CorrectionChequeTaxSystemType)GetValue(TaxSystemTypeProperty);
			set => SetValue(TaxSystemTypeProperty, value);
		}
		#endregion

		#region DocumentDate Property
		/// <summary>
		/// Null by default, which keeps IsValid false until a date is chosen.
		/// </summary>
		public static readonly DependencyProperty DocumentDateProperty = Register<DateTime?>(o => o.DocumentDate);

		public DateTime? DocumentDate {
			get => (DateTime?)GetValue(DocumentDateProperty);
			set => SetValue(DocumentDateProperty, value);
		}
		#endregion

		#region DocumentNumber Property
		/// <summary>
		/// Starts empty, which passes validation only while CorrectionReason stays OwnInitiative.
		/// </summary>
		public static readonly DependencyProperty DocumentNumberProperty = Register<string>(o => o.DocumentNumber, string.Empty);

		public string DocumentNumber {
			get => (string)GetValue(DocumentNumberProperty);
			set => SetValue(DocumentNumberProperty, value);
		}
		#endregion

		#region CashSum Property
		/// <summary>
		/// The callback copies every new value into _cashSum_cached; the getter reads that field
		/// and the setter skips SetValue when the value is unchanged.
		/// </summary>
		public static readonly DependencyProperty CashSumProperty = Register<decimal>(o => o.CashSum, CashSumChanged_UpdateCache);
		private decimal _cashSum_cached;

		public decimal CashSum {
			get => _cashSum_cached;
			set {
				if (_cashSum_cached == value) {
					return;
				}
				SetValue(CashSumProperty, value);
			}
		}

		/// <summary>
		/// Runs on any change of the property value, not only through the setter, so the cache
		/// follows bindings too.
		/// </summary>
		private static void CashSumChanged_UpdateCache(CorrectionChequeModel self, DpChangedEventArgs<decimal> e) {
			self._cashSum_cached = e.NewValue;
		}
		#endregion

		#region ElectronicSum Property
		/// <summary>
		/// Same cached-value pattern as CashSum.
		/// </summary>
		public static readonly DependencyProperty ElectronicSumProperty = Register<decimal>(o => o.ElectronicSum, ElectronicSumChanged_UpdateCache);
		private decimal _electronicSum_cached;

		public decimal ElectronicSum {
			get => _electronicSum_cached;
			set {
				if (_electronicSum_cached == value) {
					return;
				}
				SetValue(ElectronicSumProperty, value);
			}
		}

		private static void ElectronicSumChanged_UpdateCache(CorrectionChequeModel self, DpChangedEventArgs<decimal> e) {
			self._electronicSum_cached = e.NewValue;
		}
		#endregion

		#region PrepaySum Property
		/// <summary>
		/// Same cached-value pattern as CashSum.
		/// </summary>
		public static readonly DependencyProperty PrepaySumProperty = Register<decimal>(o => o.PrepaySum, PrepaySumChanged_UpdateCache);
		private decimal _prepaySum_cached;
		public decimal PrepaySum {
			get => _prepaySum_cached;
			set {
				if (_prepaySum_cached == value) {
					return;
				}
				SetValue(PrepaySumProperty, value);
			}
		}

		private static void PrepaySumChanged_UpdateCache(CorrectionChequeModel self, DpChangedEventArgs<decimal> e) {
			self._prepaySum_cached = e.NewValue;
		}
		#endregion

		#region CreditSum
		/// <summary>
		/// Same cached-value pattern as CashSum.
		/// </summary>
		public static readonly DependencyProperty CreditSumProperty = Register<decimal>(o => o.CreditSum, CreditSumChanged_UpdateCache);
		private decimal _creditSum_cached;
		public decimal CreditSum {
			get => _creditSum_cached;
			set {
				if (_creditSum_cached == value) {
					return;
				}
				SetValue(CreditSumProperty, value);
			}
		}

		private static void CreditSumChanged_UpdateCache(CorrectionChequeModel self, DpChangedEventArgs<decimal> e) {
			self._creditSum_cached = e.NewValue;
		}
		#endregion

		#region ConsiderationSum Property
		/// <summary>
		/// Same cached-value pattern as CashSum; its callback is declared further down, after
		/// FiscalSignRef.
		/// </summary>
		public static readonly DependencyProperty ConsiderationSumProperty = Register<decimal>(o => o.ConsiderationSum, ConsiderationSumChanged_UpdateCache);
		private decimal _considerationSum_cached;
		public decimal ConsiderationSum {
			get => _considerationSum_cached;
			set {
				if (_considerationSum_cached == value) {
					return;
				}
				SetValue(ConsiderationSumProperty, value);
			}
		}
		#endregion

		#region FiscalSignRef Property
		/// <summary>
		/// Starts empty and is not read by any validity rule.
		/// </summary>
		public static readonly DependencyProperty FiscalSignRefProperty = Register<string>(o => o.FiscalSignRef, string.Empty);

		public string FiscalSignRef {
			get => (string)GetValue(FiscalSignRefProperty);
			set => SetValue(FiscalSignRefProperty, value);
		}

		/// <summary>
		/// Belongs to ConsiderationSum although it sits in this region.
		/// </summary>
		private static void ConsiderationSumChanged_UpdateCache(CorrectionChequeModel self, DpChangedEventArgs<decimal> e) {
			self._considerationSum_cached = e.NewValue;
		}
		#endregion

		#endregion

		#region Dependency Tracking
		static CorrectionChequeModel() {
			// Path to the Items collection, combined below with item properties so changes inside
			// any item are tracked.
			var itemsPath = ObjectPath.Create((CorrectionChequeModel m) => m.Items);
			var selectedItemPath = ObjectPath.CreatePath(SelectedItemProperty);

			// True when one more unit keeps the amount at most 999.999: 998.999 gives 999.999 and
			// passes, 999 gives 1000 and fails. With no selected item the lifted comparison
			// against null is false.
			Tracker.AddDependency(CanAddOnePropertyKey,
				m => m.SelectedItem?.Amount + 1 <= 999.999m,
				selectedItemPath.Combine(CorrectionChequeItemModel.AmountProperty));

			// True when one unit less leaves at least 0.001: amount 1.5 leaves 0.5 and passes,
			// amount 1 leaves 0 and fails; null selection yields false.
			Tracker.AddDependency(CanRemoveOnePropertyKey,
				m => m.SelectedItem?.Amount - 1 >= new decimal(0.001),
				selectedItemPath.Combine(CorrectionChequeItemModel.AmountProperty));

			Tracker.AddDependency(FullSumPropertyKey,
				m => m.Items.Sum(item => (item.Price * item.Amount).CurrencySpecificMoneyRound()),
				itemsPath.Combine(CorrectionChequeItemModel.AmountProperty),
				itemsPath.Combine(CorrectionChequeItemModel.PriceProperty));

			// Recomputed when FullSum or any one of the five payment sums changes.
			Tracker.AddDependency(IsPaymentsSumValidPropertyKey,
				m => m.CalcIsPaymentsSumValid(),
				FullSumProperty,
				new ObjectPath.Path[] {
					CashSumProperty,
					ElectronicSumProperty,
					PrepaySumProperty,
					CreditSumProperty,
					ConsiderationSumProperty
				});

			// Recomputed when the document number or the correction reason changes.
			Tracker.AddDependency(IsDocumentNumberValidPropertyKey,
				m => m.CalcIsDocumentNumberValid(),
				DocumentNumberProperty,
				new ObjectPath.Path[] {
					CorrectionReasonProperty
				});

			// Needs a date, a valid document number, valid payments, at least one item and no item
			// with an empty tax category. Item amounts and prices reach it only through
			// IsPaymentsSumValid.
			Tracker.AddDependency(IsValidPropertyKey,
				m => m.DocumentDate != null
					 && m.CalcIsDocumentNumberValid()
					 && m.IsPaymentsSumValid
					 && m.Items.Any()
					 && !m.Items.Any(i => i.TaxCategory.IsEmpty),
				DocumentDateProperty,
				new ObjectPath.Path[] {
					DocumentNumberProperty,
					IsPaymentsSumValidProperty,
					CorrectionReasonProperty,
					itemsPath.Combine(CorrectionChequeItemModel.TaxCategoryProperty),
				});

		}
		#endregion
	}
}
