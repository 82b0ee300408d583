/*
 * Abstract base for one guest's share of a split payment. It exposes read-only IsProcessed,
 * CanEdit and Sum values, editable organization and company details, and an e-invoice print flag
 * (default true). A static DependenciesTracker recomputes IsProcessed when any payment item's Sum
 * or Kind changes or when this share's Sum changes. It recomputes CanEdit from Sum and
 * IsProcessed. Subclasses supply Sum through its protected setter.
 */
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Extensions;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model.Payment
{
	public abstract class SplitInfoBase : DisposableModelBase<SplitInfoBase>, ISplitInfoBase
	{
		/// <summary>
		/// The key stays private, so only this class can write the value, while bindings use the
		/// public read-only DependencyProperty.
		/// </summary>
		private static readonly DependencyPropertyKey IsProcessedPropertyKey = RegisterReadOnly(o => o.IsProcessed);
		public static readonly DependencyProperty IsProcessedProperty = IsProcessedPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CanEditPropertyKey = RegisterReadOnly(o => o.CanEdit);
		public static readonly DependencyProperty CanEditProperty = CanEditPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey SumPropertyKey = RegisterReadOnly(o => o.Sum);
		public static readonly DependencyProperty SumProperty = SumPropertyKey.DependencyProperty;

		public static readonly DependencyProperty OrganizationDetailsInfoProperty = Register(o => o.OrganizationDetailsInfo);
		public static readonly DependencyProperty PaCompanyDetailsProperty = Register(o => o.PaCompanyDetails);

		public static readonly DependencyProperty IsNeedPrintEInvoiceChequeProperty = Register(o => o.IsNeedPrintEInvoiceCheque, true);

		/// <summary>
		/// Built once in the static constructor and shared by every instance, each of which
		/// attaches to it through StartTracking.
		/// </summary>
		private static readonly DependenciesTracker<SplitInfoBase> Tracker;

		readonly IPaymentScreenModel paymentScreenModel;

		public bool IsProcessed => (bool) GetValue(IsProcessedProperty);

		public bool CanEdit => (bool) GetValue(CanEditProperty);

		public decimal Sum
		{
			get { return (decimal) GetValue(SumProperty); }
			protected set { SetValue(SumPropertyKey, value); }
		}

		public OrganizationDetailsInfo OrganizationDetailsInfo
		{
			get { return (OrganizationDetailsInfo) GetValue(OrganizationDetailsInfoProperty); }
			set { SetValue(OrganizationDetailsInfoProperty, value); }
		}

		public PaCompanyDetails PaCompanyDetails
		{
			get { return (PaCompanyDetails) GetValue(PaCompanyDetailsProperty); }
			set { SetValue(PaCompanyDetailsProperty, value); }
		}

		public bool IsNeedPrintEInvoiceCheque
		{
			get { return (bool) GetValue(IsNeedPrintEInvoiceChequeProperty); }
			set { SetValue(IsNeedPrintEInvoiceChequeProperty, value.ToBoxedBool()); }
		}

		static SplitInfoBase()
		{
			// The path goes through the private paymentScreenModel field into its PaymentItems
			// collection. Combining it with item properties lets the tracker react to each item's
			// Sum and Kind.
			var paymentItemsPath = ObjectPath.Create<SplitInfoBase>(p => p.paymentScreenModel.PaymentItems);

			var paymentItemSumPath = paymentItemsPath.Combine(PaymentItemBaseModel.SumProperty);
			var paymentItemKindPath = paymentItemsPath.Combine(PaymentItemModel.KindProperty);

			// CanEdit lists IsProcessedProperty as a source, so a change to IsProcessed also
			// refreshes CanEdit.
			Tracker = new DependenciesTracker<SplitInfoBase>()
				.AddDependency(IsProcessedPropertyKey, CalcIsProcessed, paymentItemSumPath, paymentItemKindPath, SumProperty)
				.AddDependency(CanEditPropertyKey, CalcCanEdit, SumProperty, IsProcessedProperty);
		}

		/// <summary>
		/// A share is processed once the sums of the prepays tied to this guest (a guest's share is deposited as one) reach
		/// Sum, so overpayment also counts. With Sum 0 and no payments, 0 &gt;= 0 makes it
		/// processed.
		/// </summary>
		private static bool CalcIsProcessed(SplitInfoBase model)
		{
			return model.paymentScreenModel.PaymentItems
				.Where(i => i.Kind == PaymentKind.Prepay && i.Item.GuestId == model.Guest.Id)
				.Sum(i => i.Sum) >= model.Sum;
		}

		private static bool CalcCanEdit(SplitInfoBase model)
		{
			// Example: Sum 0 stays editable although processed. Sum 100 with prepays of 100 is
			// locked, and with prepays of 40 it is editable.
			return model.Sum == 0 || !model.IsProcessed;
		}

		/// <summary>
		/// Fixed at construction; its Id selects which prepay items count toward this share.
		/// </summary>
		public IBaseOrderGuest Guest { get; }

		protected SplitInfoBase(IBaseOrderGuest guest, IPaymentScreenModel paymentScreenModel)
		{
			Guest = guest;
			this.paymentScreenModel = paymentScreenModel;
			// Guest and paymentScreenModel are assigned first because both calculators dereference
			// them.
			StartTracking(Tracker);
		}
	}
}
