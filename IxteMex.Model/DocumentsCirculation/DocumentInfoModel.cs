/*
 * Builds a display-ready summary of a document entity once, in the constructor, and never
 * recomputes it. The summary holds a one-line list of items, a list of product names for
 * searching, and a multi-line type description. Items are grouped by product, so each product
 * appears once with its amounts summed. Id is taken from the wrapped document. ToActionLogString
 * gives the text shown by the debugger display and used for action logging.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.DocumentsCirculation
{
[DebuggerDisplay("{ToActionLogString()}")]
internal sealed class DocumentInfoModel : ModelBase<DocumentInfoModel>, IDocumentInfoModel, IEntity, IWithId<Guid>, IActionLogDisplayable
{
	public Guid Id => Document.Id;

	public IDocumentEntity Document
	{
		get;
	}

	public string ItemsListStringView
	{
		get;
	}

	public ICollection<string> ItemNamesSearchList
	{
		get;
	}

	public string DocumentTypeStringView
	{
		get;
	}

	public DocumentInfoModel(IDocumentEntity document)
	{
		if (document == null)
		{
			throw new ArgumentNullException("document");
		}
		Document = document;
		// Grouping by Dish merges lines of the same product; for example, amounts 1 and 2 of one
		// product become a single entry "Name × 3". ToList runs the grouping once, because the
		// result is enumerated twice below.
		List<IGrouping<IProduct, IDocumentItem>> list = (from i in document.Items
			group i by i.Dish).ToList();
		ItemsListStringView = list.Select((IGrouping<IProduct, IDocumentItem> i) => ItemToString(i.Key, i.Sum((IDocumentItem di) => di.Amount))).Join(", ");
		ItemNamesSearchList = list.Select((IGrouping<IProduct, IDocumentItem> i) => i.Key.Name).ToList();
		DocumentTypeStringView = document.Type.Name;
		// Each party that is present is added on its own line, in a fixed order: source store,
		// then destination store, then customer. With none present, the text is just the type
		// name.
		if (document.SourceStore != null)
		{
			DocumentTypeStringView = DocumentTypeStringView + Environment.NewLine + DocumentsCirculationLocalResources.FromStorePrefix + document.SourceStore.Name;
		}
		if (document.DestinationStore != null)
		{
			DocumentTypeStringView = DocumentTypeStringView + Environment.NewLine + DocumentsCirculationLocalResources.ToStorePrefix + document.DestinationStore.Name;
		}
		if (document.DestinationCustomer != null)
		{
			DocumentTypeStringView = DocumentTypeStringView + Environment.NewLine + DocumentsCirculationLocalResources.ToCustomerPrefix + document.DestinationCustomer.Name;
		}
	}

	[Pure]
	private static string ItemToString(IProduct itemProduct, decimal amount)
	{
		// An amount of exactly 1 shows the bare name. Other amounts use up to three decimals with
		// trailing zeros dropped: 2 gives "Name × 2", 2.5 gives "Name × 2.5" and 0.1234 gives
		// "Name × 0.123".
		if (!(amount == decimal.One))
		{
			return string.Format(CultureInfo.CurrentUICulture, "{0} × {1:0.###}", itemProduct.Name, amount);
		}
		return itemProduct.Name;
	}

	public string ToActionLogString()
	{
		return $"№{Document.Number}, Id={Id}, Items={ItemsListStringView}";
	}
}
}
