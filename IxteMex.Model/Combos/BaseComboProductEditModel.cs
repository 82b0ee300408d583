/*
 * Abstract base for combo group entries built around a single product. Subclasses supply the
 * product and the read-only flag. The product model is looked up again by that product's Id on
 * every access.
 */
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace IxteMex.Model.Combos {
	internal abstract class BaseComboProductEditModel : ComboGroupModel, IBaseComboProductEditModel {

		protected BaseComboProductEditModel(ComboGroup groupSpecification, int order)
			: base(groupSpecification, order)
		{
		}

		/// <summary>
		/// Продукт, по которому строится модель
		/// </summary>
		public abstract Brarovo.CashServer.Services.Data.IProduct Product { get; }

		/// <summary>
		/// Только для чтения
		/// </summary>
		public abstract bool IsReadOnly { get; }

		/// <summary>
		/// Модель продукта
		/// </summary>
		public IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.IProductModel ProductModel => ModelFactory.AllProducts.GetProduct(Product.Id);

		/// <summary>
		/// Overrides the base property so that it reads and writes the EditCompletedProperty value
		/// store.
		/// </summary>
		public override bool EditCompleted {
			get { return GetValue<bool>(EditCompletedProperty); }
			set { SetValue(EditCompletedProperty, value); }
		}
	}
}
