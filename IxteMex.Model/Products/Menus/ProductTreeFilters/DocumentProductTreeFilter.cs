/*
 * Decides which products a document editor can pick. After the base checks, it hides time-pay
 * services and the two rounding products. Unless ShowAllProductsInMenu is on, it limits the choice
 * to the document section's menu. It then drops products the document type marks as incompatible
 * and applies a rule per document type. The tree refilters whenever ShowAllProductsInMenu changes.
 */
namespace IxteMex.Model.Products.Menus.ProductTreeFilters
{
	using System;
	using System.Reactive;
	using System.Reactive.Linq;

	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data.Documents;
	using Brarovo.CashServer.Services.Extensions;
	using Brarovo.Data;
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Common.ObjectPaths;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
	using IxteMex.Model.DocumentsCirculation;
	using DocumentType = Brarovo.CashServer.Services.Data.Documents.DocumentType;

	/// <summary>
	/// Продуктовый фильтр для документа.
	/// </summary>
	internal sealed class DocumentProductTreeFilter : BaseProductTreeFilter
	{
		private readonly IDocumentEditModel documentEdit;

		public DocumentProductTreeFilter(IDocumentEditModel documentEdit)
		{
			if (documentEdit == null)
				throw new ArgumentNullException(nameof(documentEdit));

			this.documentEdit = documentEdit;

			// Only ShowAllProductsInMenu is observed, so a change to any other document value does
			// not trigger a refilter.
			RefilterNotifications = ObjectPath.CreateObservableFor(ObjectPath.CreatePath(DocumentEditModel.ShowAllProductsInMenuProperty), documentEdit).Select(_ => Unit.Default);
		}

		#region BaseProductTreeFilter Members

		public override IObservable<Unit> RefilterNotifications { get; }

		protected override bool CheckProduct(IProductModel product)
		{
			if (product.BaseProduct.Type == ProductType.SERVICE && product.BaseProduct.IsTimePayProduct)
				return false;

			if (product.Id.In(PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id, PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id))
				return false;

			// With show-all off, a product needs a cooking place type and a place in the section
			// menu at the default price category.
			if (!documentEdit.ShowAllProductsInMenu)
			{
				if (product.CookingPlaceType == null)
					return false;

				if (!ServiceFactory.Instance.Products.IsIncludedInSectionMenu(product.BaseProduct, documentEdit.Document.Section.RestaurantSection, documentEdit.Document.Section.RestaurantSection.DefaultPriceCategory, null, null))
					return false;
			}

			if (documentEdit.Document.Type.IsIncompatibleWithProduct(product.BaseProduct))
				return false;

			// Six document types hide petrol, Inventory accepts every remaining product, and any
			// other type throws. The throw is reached only by products that passed every check
			// above.
			switch (documentEdit.Document.Document.DocumentType)
			{
			case DocumentType.OutgoingInvoice:
			case DocumentType.Transformation:
			case DocumentType.IncomingInventory:
			case DocumentType.Production:
			case DocumentType.Writeoff:
			case DocumentType.IncomingReturnedInvoice:
				return product.BaseProduct.Type != ProductType.PETROL;
			case DocumentType.Inventory:
				return true;
			default:
				throw new NotSupportedException();
			}
		}

		#endregion
	}
}
