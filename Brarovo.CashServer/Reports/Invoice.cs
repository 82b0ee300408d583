/*
 * Builds printable markup for one inventory or transfer document and returns it as print items,
 * each pairing a Doc with a restaurant section. GetPrintItems either splits the document's items
 * by CookingPlace, giving one print item per group, or prints every item together under the
 * document's RestaurantSection. GetMarkup puts the header, body and footer sequences together and
 * can slot ChequeExtensions objects between them. The body prints item tables, and inventory
 * documents get two of them, one with container rows and one without. Every Doc reuses the same
 * static separator elements, and all data is read from the document passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.Tags;
using Brarovo.Framework.Common.Print.Tags.Xml;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates;
using Table = Brarovo.Framework.Common.Print.Tags.Xml.Table;
using JetBrains.Annotations;

// ReSharper disable LoopCanBeConvertedToQuery
namespace Brarovo.CashServer.Reports
{
	public sealed class Invoice
	{
		/// <summary>
		/// Source of every printed value. The iterator methods read it only when their output is
		/// enumerated.
		/// </summary>
		private readonly Services.Data.Documents.IDocument document;

		public Invoice([NotNull] Services.Data.Documents.IDocument document)
		{
			if (document == null)
			{
				throw new ArgumentNullException(nameof(document));
			}
			
			this.document = document;
		}

		/// <summary>
		/// Генерирует распечатываемое содержимое для документов.
		/// </summary>
		/// <param name="chequeExtensions">Расширения накладной, разных для разных подразделений (шапка/низ документа)</param>
		/// <returns>Последовательность содержимого для печати накладных для разных подразделений.</returns>
		/// <remarks>Выход представляет XML о представлении документа.</remarks>
		public IEnumerable<DocumentPrintItem> GetPrintItems(ChequeExtensions chequeExtensions = null)
		{
			// Items are split only when the local terminal has a point of document creation and
			// either the source or the destination store uses DropListDepartment selection. For
			// items with cooking places A, A and B, this gives two print items, whose footers show
			// counts 2 and 1. The Select is lazy, so markup is built each time the result is
			// enumerated. A group whose CookingPlace is null makes the DocumentPrintItem
			// constructor throw ArgumentNullException.
			if (ServiceFactory.Instance.Documents.GetPointOfDocumentCreationForLocalTerminal() != null)
				if (document.Type.SourceStoreSelectionSettings.SelectionMode == StoreSelectionMode.DropListDepartment ||
				    document.Type.DestinationStoreSelectionSettings.SelectionMode == StoreSelectionMode.DropListDepartment)
					return document.Items.GroupBy(di => di.CookingPlace).Select(group =>
						new DocumentPrintItem(GetMarkup(group.ToList(), chequeExtensions), group.Key));

			// In every other case, one print item holds all document items and is tagged with the
			// document's own RestaurantSection.
			return new DocumentPrintItem(GetMarkup(document.Items, chequeExtensions),
				document.RestaurantSection).AsSequence();
		}

		/// <summary>
		/// The order is fixed: BeforeHeader, header, AfterHeader, body, BeforeFooter, footer,
		/// AfterFooter, and null parts are skipped. When AfterHeader or AfterFooter is present, the
		/// matching header or footer drops its trailing paragraphs so the extension follows it
		/// directly. ToArray forces all the lazy sections before the Doc is created.
		/// </summary>
		private Doc GetMarkup(IReadOnlyCollection<IDocumentItem> documentItems, ChequeExtensions chequeExtensions = null)
		{
			if (chequeExtensions != null)
			{
				return new Doc(
					Enumerable.Empty<object>()
						.Concat(CreateEnumerableIfNotNull(chequeExtensions.BeforeHeader))
						.Concat(chequeExtensions.AfterHeader != null ? GetHeader(false) : GetHeader())
						.Concat(CreateEnumerableIfNotNull(chequeExtensions.AfterHeader))
						.Concat(GetBody(documentItems))
						.Concat(CreateEnumerableIfNotNull(chequeExtensions.BeforeFooter))
						.Concat(chequeExtensions.AfterFooter != null
							? GetFooter(documentItems.Count, false)
							: GetFooter(documentItems.Count))
						.Concat(CreateEnumerableIfNotNull(chequeExtensions.AfterFooter))
						.ToArray());
			}

			// With no extensions, the header and footer keep their trailing paragraphs.
			return new Doc(
				GetHeader()
					.Concat(GetBody(documentItems))
					.Concat(GetFooter(documentItems.Count))
					.ToArray());
		}

		/// <summary>
		/// Turns a possibly null extension part into a sequence of zero or one items, so the Concat
		/// chain can include it without a null check.
		/// </summary>
		private IEnumerable<object> CreateEnumerableIfNotNull(object item)
		{
			return item != null ? new[] {item} : Enumerable.Empty<object>();
		}

		/// <summary>
		/// Emits the centered document type name, the number and saved time line, the legal name
		/// from config and the source store name. A paragraph break follows only when
		/// appendParagraphAtEnd is true.
		/// </summary>
		private IEnumerable<XElement> GetHeader(bool appendParagraphAtEnd = true)
		{
			yield return new Center(document.Type.GetChequeDisplayName());
			yield return
				new Left(string.Format(DocumentPrintLocalResources.DocumentHeaderDocumentPattern, document.Number,
					document.SavedTime));
			yield return new Left(ServiceFactory.Instance.Config.CorporatedProps.LegalName);
			yield return new Pair(DocumentPrintLocalResources.InventoryStore, document.SourceStore.Name, true);
			if (appendParagraphAtEnd) yield return NewParagraph;
		}

		/// <summary>
		/// itemsCount is the size of the collection being printed, which is the group size when
		/// items are split, not the whole document. It is formatted with the invariant culture.
		/// </summary>
		private IEnumerable<XElement> GetFooter(int itemsCount, bool appendParagraphsAtEnd = true)
		{
			yield return new Pair(DocumentPrintLocalResources.ItemsTotal, itemsCount.ToString(CultureInfo.InvariantCulture));
			yield return new Pair(DocumentPrintLocalResources.AuthorizedBy, document.AuthorizedBy.Name, true);

			// Inventory documents skip all store and customer lines. Other documents print the
			// source store, then a paragraph and an underline before the destination store and
			// before the customer, each only when it is set.
			if (document.DocumentType != DocumentType.Inventory)
			{
				yield return new Pair(DocumentPrintLocalResources.SourceStore, document.SourceStore.Name, true);

				if (document.DestinationStore != null)
				{
					yield return NewParagraph;
					yield return UnderlineString;
					yield return new Pair(DocumentPrintLocalResources.TargetStore, document.DestinationStore.Name, true);
				}

				if (document.DestinationCustomer != null)
				{
					yield return NewParagraph;
					yield return UnderlineString;
					yield return new Pair(DocumentPrintLocalResources.TargetCustomer,
						document.DestinationCustomer.Name, true);
				}
			}

			// blank strings, empty space where must be signings on paper document
			yield return NewParagraph;
			yield return UnderlineString;
			yield return new Left(DocumentPrintLocalResources.DeliveryProcessingComments);
			yield return NewParagraph;
			// Five underline lines give blank space for handwritten processing comments.
			for (var i = 0; i < 5; i++) yield return UnderlineString;

			// Two trailing paragraphs are emitted unless the caller suppresses them for an
			// AfterFooter extension.
			if (appendParagraphsAtEnd)
			{
				// new line (also for cut cheque)
				for (var i = 0; i < 2; i++) yield return NewParagraph;
			}
		}

		/// <summary>
		/// The body is framed by stroke lines. Inventory documents list every item twice: first
		/// with its container rows and then without them, each under its own caption.
		/// </summary>
		private IEnumerable<XElement> GetBody(IReadOnlyCollection<IDocumentItem> documentItems)
		{
			yield return StrokeString;
			if (document.DocumentType == DocumentType.Inventory)
			{
				yield return new Left(DocumentPrintLocalResources.ItemsWithContainerDetails);
				yield return StrokeString;
				foreach (var el in GetItemsTable(documentItems, includeContainerDetails: true)) yield return el;
				yield return StrokeString;
				yield return new Left(DocumentPrintLocalResources.ItemsWithoutContainerDetails);
				yield return StrokeString;
				foreach (var el in GetItemsTable(documentItems, includeContainerDetails: false)) yield return el;
			}
			else
			{
				foreach (var el in GetItemsTable(documentItems, includeContainerDetails: false)) yield return el;
			}

			yield return StrokeString;
		}

		/// <summary>
		/// Emits a small header table, with three columns in container mode and two otherwise,
		/// followed by one eleven-column body table that all the item cells flow into.
		/// </summary>
		private static IEnumerable<XElement> GetItemsTable(IEnumerable<IDocumentItem> documentItems, bool includeContainerDetails)
		{
			if (includeContainerDetails)
			{
				yield return new Table(
					new Columns(
						new Column(),
						new Column(),
						new Column(AlignAttr.Right, new AutoWidthAttr())),
					new Cells(
						new TextCell(DocumentPrintLocalResources.ProductNameColumnHeader),
						new TextCell(DocumentPrintLocalResources.ContainerNameColumnHeader),
						new TextCell(DocumentPrintLocalResources.ContainerDetailsItemAmountColumnHeader),
						PrintUtils.NewLineRow()));
			}
			else
			{
				yield return new Table(
					new Columns(
						new Column(AlignAttr.Left),
						new Column(AlignAttr.Right)),
					new Cells(
						new TextCell(DocumentPrintLocalResources.ProductNameColumnHeader),
						new TextCell(DocumentPrintLocalResources.AmountWord),
						PrintUtils.NewLineRow()));
			}

			yield return new Table(
				new Columns(
					PrintUtils.NewCodeColumn(),
					PrintUtils.NewAmountColumn(),
					new SpaceColumn(),
					new Column(AlignAttr.Left, new AutoWidthAttr()),
					PrintUtils.NewNameColumn(),
					PrintUtils.NewNameColumn(),
					new Column(FormatterAttr.Split, AlignAttr.Right, VAlignAttr.Bottom),
					new Column(AlignAttr.Right, new AutoWidthAttr(), VAlignAttr.Bottom),
					new SpaceColumn(),
					new Column(AlignAttr.Left, new AutoWidthAttr(), VAlignAttr.Bottom),
					new Column(AlignAttr.Right, new AutoWidthAttr(), VAlignAttr.Bottom)),
				new Cells(GetTableBodyCells(documentItems, includeContainerDetails)));
		}

		/// <summary>
		/// Yields one flat run of cells per item. In container mode, each item is followed by one
		/// run per container entry. A null or empty Containers collection adds nothing only if
		/// enumerating it allows that.
		/// </summary>
		private static IEnumerable<Cell> GetTableBodyCells(IEnumerable<IDocumentItem> documentItems,
			bool includeContainerDetails)
		{
			foreach (var documentItem in documentItems)
			{
				yield return PrintUtils.NewCodeCell(documentItem.Dish.FastCode);
				// The name spans 4 columns in container mode instead of 5, because the extra
				// AmountSumPrefix cell takes the freed place. Item rows in both modes therefore
				// line up before the amount cells.
				yield return new Cell(documentItem.Dish.Name, new ColSpanAttr(includeContainerDetails ? 4 : 5));

				if (includeContainerDetails)
					yield return new Cell(DocumentPrintLocalResources.AmountSumPrefix);

				// Each amount is printed as two cells, the integer part and the fractional part,
				// which go to separate columns.
				yield return new TextCell(DecimalUtils.GetFormattedIntegerAmountPart(documentItem.Amount));
				yield return new TextCell(DecimalUtils.GetFormattedFractionalAmountPart(documentItem.Amount));
				yield return new TextCell(documentItem.FixedMeasuringUnit.Name);

				if (includeContainerDetails)
					foreach (var containerItem in documentItem.Containers)
					{
						yield return PrintUtils.NewCodeCell(GetContainerTitle(containerItem.Mode));
						yield return new TextCell(DecimalUtils.GetFormattedIntegerAmountPart(containerItem.Amount));
						yield return new Cell(
							$"{DecimalUtils.GetFormattedFractionalAmountPart(containerItem.Amount)} {GetContainerNameAndAmountDetails(containerItem)}",
							new ColSpanAttr(4));

						// The container amount is converted, according to the container mode, into
						// the item's measuring unit. The result fills the same three trailing
						// cells as the item amount.
						var productAmount = containerItem.Container.CalculateMeasuringUnitsAmount(containerItem.Mode, containerItem.Amount);
						yield return new TextCell(DecimalUtils.GetFormattedIntegerAmountPart(productAmount));
						yield return new TextCell(DecimalUtils.GetFormattedFractionalAmountPart(productAmount));
						yield return new TextCell(documentItem.FixedMeasuringUnit.Name);
					}
			}
		}

		/// <summary>
		/// Covers the three container modes. Any other mode throws ArgumentOutOfRangeException,
		/// which stops the enumeration of the whole print output.
		/// </summary>
		private static string GetContainerTitle(InventoryMode containerType)
		{
			switch (containerType)
			{
				case InventoryMode.ContainerWeighting:
					return DocumentPrintLocalResources.WieghtingContainer;

				case InventoryMode.ContainersCounting:
					return DocumentPrintLocalResources.CountingContainer;

				case InventoryMode.UnitsCalculating:
					return DocumentPrintLocalResources.UnitsContainer;

				default:
					throw new ArgumentOutOfRangeException(nameof(containerType), containerType,
						"Container of this type is not supported.");
			}
		}

		/// <summary>
		/// Accepts the same three modes as GetContainerTitle and throws for any other.
		/// </summary>
		private static string GetContainerNameAndAmountDetails(IDocumentItemContainer container)
		{
			switch (container.Mode)
			{
				// The weight format is given the kilogram unit name and the container name. ContainersCounting
				// and UnitsCalculating share the counting format, which has the container name only.
				case InventoryMode.ContainerWeighting:
					return string.Format(DocumentPrintLocalResources.WeightingContainerAmountFormat,
						DocumentsCirculationLocalResources.KilogramUnitName, container.Container.Name);

				case InventoryMode.ContainersCounting:
				case InventoryMode.UnitsCalculating:
					return string.Format(DocumentPrintLocalResources.CountingContainerAmountFormat,
						container.Container.Name);

				default:
					throw new ArgumentOutOfRangeException(nameof(container), container.Mode,
						"Container of this type is not supported.");
			}
		}

		#region Инструменты Markup

		/// <summary>
		/// These separator elements are created once and shared by every document this class
		/// prints.
		/// </summary>
		private static readonly XElement UnderlineString = new Line("_");
		private static readonly XElement StrokeString = new Line();
		private static readonly XElement NewParagraph = new Np();

		#endregion

		/// <summary>
		/// Pairs built markup with the section it is printed for. The constructor rejects a null
		/// document or section.
		/// </summary>
		public sealed class DocumentPrintItem
		{
			public DocumentPrintItem([NotNull] Doc document, [NotNull] IRestaurantSection section)
			{
				if (document == null)
				{
					throw new ArgumentNullException(nameof(document));
				}

				if (section == null)
				{
					throw new ArgumentNullException(nameof(section));
				}

				Document = document;
				RestaurantSection = section;
			}

			public Doc Document { get; }

			public IRestaurantSection RestaurantSection { get; }
		}
	}
}
