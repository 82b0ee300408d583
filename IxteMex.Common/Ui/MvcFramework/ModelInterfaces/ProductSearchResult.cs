/*
 * Outcome of a product search dialog: a result kind plus either a found product or a query to
 * carry into another search dialog. It is built through its static members. Cancel and
 * NavigateToFastProductSearch carry nothing, Found carries a required product as Ok, and SwitchTo
 * carries a query for the simple or the advanced dialog. The ProductInfo and Query getters throw
 * InvalidOperationException unless the result kind matches, so DialogResult has to be checked
 * first.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Dialogs;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public struct ProductSearchResult
	{
		private ProductSearchResult(ProductSearchDialogResult dialogResult, FoundProductInfo productInfo = null, string query = null)
		{
			this.dialogResult = dialogResult;
			this.productInfo = productInfo;
			this.query = query;
		}

		public static ProductSearchResult Cancel
		{
			get
			{
				return new ProductSearchResult(ProductSearchDialogResult.Cancel, null, null);
			}
		}

		public static ProductSearchResult NavigateToFastProductSearch
		{
			get
			{
				return new ProductSearchResult(ProductSearchDialogResult.SwitchToFastProductSearch, null, null);
			}
		}

		public ProductSearchDialogResult DialogResult
		{
			get
			{
				return this.dialogResult;
			}
		}

		public FoundProductInfo ProductInfo
		{
			get
			{
				// Only Ok results carry a product, and reading it for any other kind throws.
				if (this.DialogResult != ProductSearchDialogResult.Ok)
				{
					throw new InvalidOperationException();
				}
				return this.productInfo;
			}
		}

		/// <summary>
		/// Readable only for SwitchToSimpleDialog and SwitchToAdvancedDialog results.
		/// </summary>
		public string Query
		{
			get
			{
				if (this.DialogResult != ProductSearchDialogResult.SwitchToAdvancedDialog && this.DialogResult != ProductSearchDialogResult.SwitchToSimpleDialog)
				{
					throw new InvalidOperationException();
				}
				return this.query;
			}
		}

		/// <summary>
		/// The query defaults to an empty string, and null is rejected. Any target other than the
		/// simple or the advanced dialog is rejected with ArgumentOutOfRangeException.
		/// </summary>
		public static ProductSearchResult SwitchTo(ProductSearchDialogResult switchToDialog, string query = "")
		{
			if (query == null)
			{
				throw new ArgumentNullException("query");
			}
			if (switchToDialog.NotIn(new ProductSearchDialogResult[]
			{
				ProductSearchDialogResult.SwitchToSimpleDialog,
				ProductSearchDialogResult.SwitchToAdvancedDialog
			}))
			{
				throw new ArgumentOutOfRangeException("switchToDialog", switchToDialog, "Use simple or advanced options.");
			}
			return new ProductSearchResult(switchToDialog, null, query);
		}

		public static ProductSearchResult Found(FoundProductInfo productInfo)
		{
			if (productInfo == null)
			{
				throw new ArgumentNullException("productInfo");
			}
			return new ProductSearchResult(ProductSearchDialogResult.Ok, productInfo, null);
		}

		private readonly ProductSearchDialogResult dialogResult;

		private readonly FoundProductInfo productInfo;

		private readonly string query;
	}
}
