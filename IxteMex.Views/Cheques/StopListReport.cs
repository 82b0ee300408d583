/*
 * Builds XML print markup for a stop-list report from the model's items. The markup has a header
 * with the company and legal names and a title that carries the current time. Below it, the items
 * are split by amount into two tables. Items at zero or below get a name-only table, and items
 * above zero get a table with an amount column. In each table, items are grouped by a derived
 * category name, and groups and items are sorted alphabetically.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.Tags.Xml;
using IxteMex.Localization.Resources;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.PrintTemplates;

namespace IxteMex.Views.Cheques {
	public sealed class StopListReport {
		private readonly IStopListEditModel stopListEditModel;

		public StopListReport(IStopListEditModel stopListEditModel) {
			this.stopListEditModel = stopListEditModel;
		}

		public XElement GetMarkup() {
			// Reads the items from the model on each call, so the report reflects the list at the
			// moment it is printed.
			return GetMarkup(stopListEditModel.StopListItems);
		}

		private static XElement GetMarkup(IEnumerable<IStopListItemModel> list) {
			return new Doc(
				new Left($"{ServiceFactory.Instance.Config.CorporatedProps.CompanyName} - {ServiceFactory.Instance.Config.CorporatedProps.LegalName}"),
				new Np(),
				new Left(string.Format(StopListPrintLocalResources.StopListTitleTemplate, System.DateTime.Now)),
				new Np(),
				GetZeroAmountTable(list.Where(i => i.Amount <= 0)), new Np(),
				GetRestrictedAmountTable(list.Where(i => i.Amount > 0)));
		}

		private static Table GetZeroAmountTable(IEnumerable<IStopListItemModel> items) {
			if (!items.Any()) {
				// With no matching items the whole section, title included, is replaced by null
				// rather than an empty table.
				return null;
			}

			return new Table(
				new Columns(
					new Column()),

				new Cells(GetZeroAmountTableCells(items)));
		}

		private static IEnumerable<Cell> GetZeroAmountTableCells(IEnumerable<IStopListItemModel> list) {
			// Cells fill the single column in order: the section title, a rule, the header, a
			// rule, then category headings with their items, and a closing rule.
			yield return new Cell(new Center(StopListPrintLocalResources.InStopListSectionTitle), new ColSpanAttr(1));
			yield return new Cell(new Line(), new ColSpanAttr(1));

			yield return new TextCell(StopListPrintLocalResources.NameColumnTitle);
			yield return new Cell(new Line(), new ColSpanAttr(1));

			// Grouping uses GetCategoryName, which never returns null, so items with no category
			// share one group keyed by the empty string; the default string order puts that group
			// before named categories.
			foreach (var group in list.GroupBy(GetCategoryName).OrderBy(g => g.Key)) {
				yield return new Cell(group.Key.IsNullOrEmpty() ? StopListPrintLocalResources.EmptyCategory : string.Format(StopListPrintLocalResources.ProductCategoryTemplate, @group.Key), new ColSpanAttr(1));
				foreach (var item in @group.OrderBy(i => i.LocalizedName)) {
					// The two leading spaces indent item names under their category heading.
					yield return new TextCell(string.Format("  {0}", item.LocalizedName));
				}
			}

			yield return new Cell(new Line(), new ColSpanAttr(1));
		}

		private static Table GetRestrictedAmountTable(IEnumerable<IStopListItemModel> items) {
			if (!items.Any()) {
				return null;
			}

			return new Table(
				new Columns(
					new Column(),
					PrintUtils.NewAmountColumn()),

				new Cells(GetRestrictedAmountTableCells(items)));
		}

		private static IEnumerable<Cell> GetRestrictedAmountTableCells(IEnumerable<IStopListItemModel> list) {
			// A span of 2 stretches full-width cells across both the name and amount columns.
			yield return new Cell(new Center(StopListPrintLocalResources.RestrictedAmountSectionTitle), new ColSpanAttr(2));
			yield return new Cell(new Line(), new ColSpanAttr(2));

            yield return new TextCell(StopListPrintLocalResources.NameColumnTitle);
			yield return new TextCell(StopListPrintLocalResources.AmountColumnTitle);
			yield return new Cell(new Line(), new ColSpanAttr(2));

			foreach (var group in list.GroupBy(GetCategoryName).OrderBy(g => g.Key)) {
				yield return new Cell(group.Key.IsNullOrEmpty() ? StopListPrintLocalResources.EmptyCategory : string.Format(StopListPrintLocalResources.ProductCategoryTemplate, @group.Key), new ColSpanAttr(2));

				foreach (var item in @group.OrderBy(i => i.LocalizedName)) {
					// Each item yields two cells, its name and then its amount, which together
					// fill one two-column row.
					yield return new TextCell(string.Format("  {0}", item.LocalizedName));
					yield return PrintUtils.NewAmountCell(item.Amount);
				}
			}

			yield return new Cell(new Line(), new ColSpanAttr(2));
		}

	    private static string GetCategoryName(IStopListItemModel i) {
	        // Falls back from the product's category name to its parent's name, then to an empty
	        // string. For example, an empty CategoryName with a null Parent gives "", which is
	        // printed under the EmptyCategory heading.
	        return i.Product.CategoryName.IsNullOrEmpty() ? i.Product.Parent?.Name ?? string.Empty : i.Product.CategoryName;
	    }
	}
}
