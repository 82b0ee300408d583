/*
 * Combo group entry for a compound order item, created either from an existing item builder or
 * from a chosen product that has no builder yet. Until a builder exists, Product falls back to the
 * chosen product. When CompoundEditModel is set to a non-null edit model, its change callback
 * replaces ProductBuilder with that model's builder. From then on Product, IsReadOnly and
 * ValidateGroup all read the builder, so ValidateGroup can only be called after a builder is
 * present.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.Utils;
using Brarovo.Framework.Localization;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Model.Combos {
	internal sealed class ComboCompoundProductEditModel : BaseComboProductEditModel, IComboCompoundProductEditModel {
		/// <summary>
		/// Set only by the product constructor and used only while ProductBuilder is null.
		/// </summary>
		private readonly IProduct selectedProduct;

		public ComboCompoundProductEditModel(ICompoundOrderItemBuilder item, ComboGroup groupSpecification, int order)
			: base(groupSpecification, order)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			ProductBuilder = item;
		}

		public ComboCompoundProductEditModel(IProduct selectedProduct, ComboGroup groupSpecification, int order)
			: base(groupSpecification, order)
		{
			if (selectedProduct == null)
				throw new ArgumentNullException("selectedProduct");

			this.selectedProduct = selectedProduct;
		}

		public override IProduct Product
		{
			// Once a builder is present, the product is the primary component's dish, and the
			// originally chosen product is ignored.
			get { return ProductBuilder == null ? selectedProduct : ProductBuilder.PrimaryComponent.Dish; }
		}

		public override bool IsReadOnly
		{
			get {
				var productBuilder = ProductBuilder;
				// An item that already has a print time is read-only; an entry without a builder
				// is always editable.
				return productBuilder != null && productBuilder.PrintTime.HasValue;
			}
		}

		public ICompoundOrderItemBuilder ProductBuilder { get; private set; }

		public override string ValidateGroup() {
			if (ProductBuilder == null)
				throw new InvalidOperationException("Can not validate group. ProductBuilder must be not null.");

			// The scale comes from the selected size if there is one, otherwise from the modifier
			// schema, so a schema scale with no chosen size means the size still has to be picked.
			var size = ProductBuilder.ProductSize != null ? ProductBuilder.ProductSize.Scale : ProductBuilder.ModifierSchema.Scale;

			if (size != null && ProductBuilder.ProductSize == null) {
				return String.Format(OrderScreenLocalResources.SizeNotSelectedForComboGroupFormat, ProductBuilder.ModifierSchema.Name, Name);
			}

			var validationResult = comboGroupResrictions.CheckIsValidCompoundItemForComboGroup(ProductBuilder);
			// An empty restriction message is turned into null, so callers can test for null
			// alone.
			return validationResult.IsNullOrEmpty() ? null : validationResult;
		}

		private void OnCompoundEditModelChanged(DpChangedEventArgs<ICompoundOrderItemEditModel> e)
		{
			// Setting the edit model back to null keeps the previously taken builder.
			if (e.NewValue != null) {
				ProductBuilder = e.NewValue.Builder;
			}
		}

		private static void CompoundEditModelChanged_UpdateCache(ComboCompoundProductEditModel self, DpChangedEventArgs<ICompoundOrderItemEditModel> e)
		{
			self.OnCompoundEditModelChanged(e);
		}

		/// <summary>
		/// Registered with a static callback that forwards to the instance handler, so
		/// ProductBuilder follows every change of this property.
		/// </summary>
		public static readonly System.Windows.DependencyProperty CompoundEditModelProperty = DependencyPropertyHelper<ComboCompoundProductEditModel>.Register(o => o.CompoundEditModel, CompoundEditModelChanged_UpdateCache);
		public ICompoundOrderItemEditModel CompoundEditModel
		{
			get { return (ICompoundOrderItemEditModel)GetValue(CompoundEditModelProperty); }
			set { SetValue(CompoundEditModelProperty, value); }
		}
	}
}
